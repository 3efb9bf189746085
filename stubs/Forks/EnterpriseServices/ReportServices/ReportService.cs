// Stand-in for Forks.EnterpriseServices.ReportServices, the stored-report database.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.ReportServices {
    public static class ReportService { }
}
