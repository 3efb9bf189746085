using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;
using QUASALIA.B3Frameworks.BL;
using Forks.Utils;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.BL
{
	/// <summary>
	/// 部门BL类
	/// </summary>
	public class DepartmentBL : OrganizationTreeBaseInfoBL<Department>, IDepartmentBL
	{
		/// <summary>
		/// 构建对象
		/// </summary>
		public DepartmentBL()
		{
		}

	}
}
