// Stand-in for Forks.Json.JsonHelper, JSON value encoding.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Json {
    public static class JsonHelper { }
}
