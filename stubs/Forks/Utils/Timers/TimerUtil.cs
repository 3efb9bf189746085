// Stand-in for Forks.Utils.Timers, named timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Timers {
    public interface ITimer { }
}
