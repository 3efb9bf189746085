// Stand-in for Forks.EnterpriseServices.ExtPropertyStore, the extended properties of business objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.ExtPropertyStore {
    public static class ExtPropertyStoreUtil { }
}
