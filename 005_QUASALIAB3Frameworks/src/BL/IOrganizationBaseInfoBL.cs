/*
 * Narrows IDomainBaseInfoBL to OrganizationBaseInfo types without adding any members.
 */
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    public interface IOrganizationBaseInfoBL<T> : IDomainBaseInfoBL<T> where T : OrganizationBaseInfo
    {
    }
}
