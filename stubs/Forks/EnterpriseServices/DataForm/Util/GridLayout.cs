// Stand-in for Forks.EnterpriseServices.DataForm.Util.GridLayout, the column layout a grid may carry.
using System;

namespace Forks.EnterpriseServices.DataForm.Util {

    [Serializable]
    public class GridLayout {
    }
}
