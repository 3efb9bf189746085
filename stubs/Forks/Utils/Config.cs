// Stand-in for Forks.Utils.Config, the process-wide configuration source.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils {
    public interface IConfig { }
}
