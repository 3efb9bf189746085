using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;
using Forks.Utils;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.BL
{
    /// <summary>
    /// 会计单位BL类
    /// </summary>
    public class AccountingUnitBL : OrganizationBaseInfoBL<AccountingUnit>, IAccountingUnitBL
    {
        /// <summary>
        /// 构建对象
        /// </summary>
        public AccountingUnitBL()
        {
        }
    }
}
