// Stand-in for Forks.Utils.ExceptionUtil, exception helpers.
using System;

namespace Forks.Utils {
    public static class ExceptionUtil { }
}
