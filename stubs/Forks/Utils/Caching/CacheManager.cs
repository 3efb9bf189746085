// Stand-in for Forks.Utils.Caching, the process cache behind a replaceable service.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Caching {
    public static class CacheManager { }
}
