// Stand-in for Forks.Utils.Collections.IStringKeyedCollection: items looked up by their name.
using System.Collections.Generic;

namespace Forks.Utils.Collections {

    public interface IStringKeyedCollection<T> : IEnumerable<T> {
        int Count { get; }
        T this[string key] { get; }
        bool Contains(string key);
        bool TryGetValue(string key, out T value);
    }
}
