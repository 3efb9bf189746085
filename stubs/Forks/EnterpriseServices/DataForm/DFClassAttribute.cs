// Stand-in for Forks.EnterpriseServices.DataForm.DFClassAttribute, which marks a class the data forms can edit.
using System;

namespace Forks.EnterpriseServices.DataForm {

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DFClassAttribute : Attribute {
    }
}
