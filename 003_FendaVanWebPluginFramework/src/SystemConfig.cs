/*
 * Declares the system's configurable settings: a test-environment switch, the users who receive
 * system messages, and the on/off switch and address of the QWind service. Each setting is a
 * config reference object with a default. The constructor asks ConfigurationUtil to fill the
 * instance from configuration.
 */
using Forks.EnterpriseServices;
using Forks.Utils.Configuration;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// 系统配置
    /// </summary>
    [ConfigurationEnabled]
    public class SystemConfig
    {
        public SystemConfig()
        {
            // Field initializers run before this body, so every default is already in place when
            // Fill runs and stays wherever Fill leaves a setting untouched.
            ConfigurationUtil.Fill(this);
        }

        private BoolConfigRef mTestEnv = new BoolConfigRef(false);

        /// <summary>
        /// 是否运行在测试环境
        /// </summary>
        /// <remarks>发布时请将其设置为否</remarks>
        [LogicName("是否运行在测试环境")]
        [ConfigurationItemGroup("测试环境")]
        [ConfigurationItemDescription("测试环境的总开关，开启后测试环境下的其它配置才会生效")]
        public BoolConfigRef TestEnv
        {
            get { return mTestEnv; }
            set { mTestEnv = value; }
        }

        private StringListConfigRef mSystemMessageReceiverUsers = new StringListConfigRef();

        /// <summary>
        /// 系统消息接收用户
        /// </summary>
        [LogicName("系统消息接收用户")]
        [ConfigurationItemDescription("用来接收系统运行中的重要信息以对系统进行维护，通常配置为系统维护人员")]
        [ConfigurationItemGroup("系统维护")]
        public StringListConfigRef SystemMessageReceiverUsers
        {
            get { return mSystemMessageReceiverUsers; }
            set { mSystemMessageReceiverUsers = value; }
        }

        /// <summary>
        /// Off by default, so the QWind service stays disabled unless configuration turns it on.
        /// </summary>
        private BoolConfigRef mEnableQWindService = new BoolConfigRef(false);

        [LogicName("开启青风服务")]
        public BoolConfigRef EnableQWindService
        {
            get { return mEnableQWindService; }
            set { mEnableQWindService = value; }
        }

        private StringConfigRef mQWindServiceUri = new StringConfigRef("http://203.0.113.10/Rest.aspx");

        [LogicName("青风服务地址")]
        public StringConfigRef QWindServiceUri
        {
            get { return mQWindServiceUri; }
            set { mQWindServiceUri = value; }
        }
    }
}
