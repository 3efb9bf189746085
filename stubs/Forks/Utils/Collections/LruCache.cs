// Stand-in for the Forks caches that load on a miss (Forks.Utils.Collections).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Collections {
    public interface IOnLoadObjectCache<TKey, TValue> { }

    public class LruCache<TKey, TValue> : IOnLoadObjectCache<TKey, TValue> { }
}
