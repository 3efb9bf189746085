// Stand-in for Forks.Utils.ForksLibException, the base of the framework's exceptions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils {
    [Serializable]
    public class ForksLibException : Exception { }
}
