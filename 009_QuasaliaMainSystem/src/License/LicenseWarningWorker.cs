/*
 * Builds the license warning for the admin users added in the constructor, graded by how many
 * whole days remain before expiry.
 */
using FendaVan.WebPluginFramework.License;
using FendaVan.WebPluginFramework.Messages;

namespace Quasalia.MainSystem.License
{
    class LicenseWarningWorker : WarningWorker
    {
        public LicenseWarningWorker()
        {
            // 消息发送给管理员
            DestUsers.Add("system");
            DestUsers.Add("userAdmin");
        }

        protected override Message Refresh()
        {
            var expire = LicenseMan.Info.Expire;
            // TimeSpan.Days drops the partial day. 14 days 23 hours gives 14, the milder warning,
            // and an expired license gives a negative value, the urgent one.
            var leftDays = (expire - global::System.DateTime.Now).Days;

            if (leftDays < 3)
                return Message.Warning("系统授权", "请立即更新授权信息");
            else if (leftDays < 15)
                return Message.Warning("系统授权", "请及时更新授权信息");

            return Message.NoWarning("系统授权");
        }
    }
}
