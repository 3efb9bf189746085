/*
 * AccountingUnit's business interface; its attribute names AccountingUnitBL, and it adds no
 * members.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(AccountingUnitBL))]
    public interface IAccountingUnitBL : IOrganizationBaseInfoBL<AccountingUnit>
    {
    }
}
