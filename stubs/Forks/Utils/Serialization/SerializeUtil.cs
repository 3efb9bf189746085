// Stand-in for Forks.Utils.Serialization.SerializeUtil, binary serialisation helpers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Serialization {
    public static class SerializeUtil { }
}
