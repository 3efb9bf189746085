// Stand-in for the Forks data-form rows and loading (Forks.EnterpriseServices.DataForm).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.DataForm {
    public class DFDataRow { }

    public class PagedDFDataTable { }

    public class LoadArguments { }
}
