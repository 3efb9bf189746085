// Stand-in for the Forks log (Forks.Utils.Logging): handlers and entries.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Logging {
    public interface ILogHandler { }
}
