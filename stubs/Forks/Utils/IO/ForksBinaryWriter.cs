// Stand-in for Forks.Utils.IO.ForksBinaryWriter and ForksBinaryReader, binary writing and reading of the framework's value kinds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.IO {
    public class ForksBinaryWriter { }

    public class ForksBinaryReader { }
}
