/*
 * Configuration-enabled settings for the web plugin framework, filled from configuration on
 * construction; saving page debug info is off by default.
 */
using Forks.Utils.Configuration;
using Forks.EnterpriseServices;

namespace FendaVan.WebPluginFramework
{
    [ConfigurationEnabled()]
    public class WpfWebConfig
    {
        // 保存页面调试信息
        private BoolConfigRef mSavePageDebugInfo = new BoolConfigRef(false);

        public WpfWebConfig()
        {
            ConfigurationUtil.Fill(this);
        }

        [LogicName("保存页面调试信息")]
        public BoolConfigRef SavePageDebugInfo
        {
            get { return mSavePageDebugInfo; }
            set { mSavePageDebugInfo = value; }
        }
    }
}
