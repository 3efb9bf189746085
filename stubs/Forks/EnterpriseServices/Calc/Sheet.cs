// Stand-in for Forks.EnterpriseServices.Calc.Sheet, a calculation sheet.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.Calc {
    public class Sheet { }
}
