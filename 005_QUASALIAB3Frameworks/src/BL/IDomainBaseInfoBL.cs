/*
 * Narrows IBaseInfoBL to DomainBaseInfo types without adding any members.
 */
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    public interface IDomainBaseInfoBL<T> : IBaseInfoBL<T> where T : DomainBaseInfo
    {
    }
}
