/*
 * Extends the organization base-info contract for Employee with three user-account operations:
 * activating a new user from a username and password, binding an existing user by its ID, and
 * unbinding the current one.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
	[LogicName("员工")]
    [BusinessInterfaceAttribute(typeof(EmployeeBL))]
    public interface IEmployeeBL:IOrganizationBaseInfoBL<QUASALIA.B3Frameworks.BO.Employee>
    {

        [LogicName("激活用户")]
        void ActivateUser(Employee dmo, string username, string password);

        [LogicName("绑定用户")]
        void BindUser(Employee dmo, long userID);

        [LogicName("取消用户绑定")]
        void UnBindUser(Employee dmo);
    }
}
