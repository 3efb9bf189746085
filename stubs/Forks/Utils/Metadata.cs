// Stand-in for the Forks metadata attributes (Forks.Utils).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils {
    public abstract class MetadataAttributeBase : Attribute { }

}
