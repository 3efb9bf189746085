// Stand-in for Forks.Utils.IO.FS, the file system calls of the framework.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.IO {
    public static class FS { }
}
