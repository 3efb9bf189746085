// Stand-in for Forks.Utils.Threading.OrderedTaskScheduler, a scheduler that runs its tasks one after another.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Threading {
    public class OrderedTaskScheduler { }
}
