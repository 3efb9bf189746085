/*
 * Codes for the direction of conversion between main and auxiliary: both ways 0, main to auxiliary
 * 1, auxiliary to main 2.
 */
using Forks.Utils;
namespace QUASALIA.B3Frameworks.BO.NamedValueTemplate
{
    public sealed class 主辅转换方向
    {
        public static readonly NamedValue<主辅转换方向> 双向转换 = new NamedValue<主辅转换方向>(0);
        public static readonly NamedValue<主辅转换方向> 由主至辅 = new NamedValue<主辅转换方向>(1);
        public static readonly NamedValue<主辅转换方向> 由辅至主 = new NamedValue<主辅转换方向>(2);
    }
}
