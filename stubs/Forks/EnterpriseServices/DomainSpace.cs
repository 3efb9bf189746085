// Stand-in for Forks.EnterpriseServices.DomainSpace, the name-to-value bag that BL commands and messages carry.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices {
    public class DomainSpace { }
}
