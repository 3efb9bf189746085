/*
 * Exposes a desktop-feature switch that is fixed on, because EnableDesktop always returns true.
 */
using System.Web;
using QUASALIA.B3Frameworks;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 桌面管理
    /// </summary>
    public static class DesktopUtil
    {
        /// <summary>
        /// 是否开启此功能
        /// </summary>
        public static bool EnableDesktop
        {
            get
            {
                return true;
            }
        }
    }
}
