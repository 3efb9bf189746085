// Stand-in for Forks.EnterpriseServices.DBMaintains, database export and diagnosis.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.DBMaintains {
    public static class DBMaintainUtil { }
}
