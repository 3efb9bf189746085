// Stand-in for Forks.Utils.IO.FileUtil, file helpers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.IO {
    public static class FileUtil { }
}
