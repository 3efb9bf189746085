// Stand-in for Forks.Utils.TypeDescs, descriptions of value types.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.TypeDescs {
    public interface ITypeDesc { }
}
