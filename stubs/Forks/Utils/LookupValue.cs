// Stand-in for Forks.Utils.LookupValue, the lookup lists that fields take their values from.
using System;
using System.Collections.Generic;

namespace Forks.Utils {
    public interface ILookupSettings { }

    public class LookupType { }
}
