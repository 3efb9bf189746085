/*
 * Narrows IBaseInfoBL to TreeBaseInfo types without adding any members.
 */
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    public interface ITreeBaseInfoBL<T> : IBaseInfoBL<T> where T : TreeBaseInfo
    {
    }
}
