/*
 * Department's tree business interface; its attribute names DepartmentBL; adds nothing.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(DepartmentBL))]
    public interface IDepartmentBL : IDomainTreeBaseInfoBL<Department>
    {
    }
}
