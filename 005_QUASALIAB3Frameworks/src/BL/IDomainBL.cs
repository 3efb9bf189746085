/*
 * Base-info contract for Domain, implemented by DomainBL, that also adds or removes a domain
 * manager by user ID.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(DomainBL))]
    public interface IDomainBL: IBaseInfoBL<Domain>
    {
        [LogicName("添加管理员")]
        void AddManager(Domain dmo, long userID);

        [LogicName("移除管理员")]
        void RemoveManager(Domain Dmo, long userID);
    }
}
