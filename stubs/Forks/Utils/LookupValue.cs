// Stand-in for Forks.Utils.LookupValue, the lookup lists that fields take their values from.
using System;
using System.Collections.Generic;

namespace Forks.Utils {
    /// <summary>The lookup lists by type id.</summary>
    public interface ILookupSettings {
        IEnumerable<ushort> GetAll();
        bool TryGetType(ushort typeid, out LookupType type);
    }

    public class LookupType { }
}
