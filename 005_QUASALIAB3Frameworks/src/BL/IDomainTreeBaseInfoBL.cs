/*
 * Narrows ITreeBaseInfoBL to DomainTreeBaseInfo types without adding any members.
 */
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    public interface IDomainTreeBaseInfoBL<T> : ITreeBaseInfoBL<T> where T : DomainTreeBaseInfo
    {
    }
}
