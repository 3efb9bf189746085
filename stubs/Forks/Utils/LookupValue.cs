// Stand-in for Forks.Utils.LookupValue, the lookup lists that fields take their values from.
using System;
using System.Collections.Generic;

namespace Forks.Utils {
    /// <summary>Where the lookup lists are kept.</summary>
    public interface ILookupSettings {
        bool TryGetType(ushort typeid, out LookupType type);
    }

    /// <summary>A lookup list: the names of its items, in the order of their indexes.</summary>
    [ContentProperty("Items")]
    public class LookupType {
        public List<string> Items { get; } = new List<string>();
    }
}
