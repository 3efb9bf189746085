/*
 * Domain base-info contract for BusinessCase, implemented by BusinessCaseBL, that adds a lookup of
 * the case by bill type ID.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(BusinessCaseBL))]
    public interface IBusinessCaseBL:IDomainBaseInfoBL<BusinessCase>
    {
        BusinessCase LoadByBillTypeID(short dmoTypeID);
    }
}
