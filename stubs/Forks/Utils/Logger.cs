// Stand-in for Forks.Utils.Logger, a named log source.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils {
    public class Logger { }
}
