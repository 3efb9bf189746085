/*
 * Store's business interface; its attribute names StoreBL, and it adds no members.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(StoreBL))]
    public interface IStoreBL : IOrganizationBaseInfoBL<Store>
    {
    }
}
