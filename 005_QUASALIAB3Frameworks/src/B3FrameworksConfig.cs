/*
 * Holds the framework's settings as configuration-reference objects. Each setting is a field with
 * a default, exposed through a get/set property whose LogicName gives its display label. The
 * settings cover WeChat login and approval, bill numbering and printing, department workflow,
 * accounting-unit closing, SMS sending, attachment storage and alarm delivery. Callers read values
 * through the returned reference objects, and the constructor passes the fully defaulted object to
 * ConfigurationUtil.Fill.
 */
using Forks.Utils.Configuration;
using Forks.EnterpriseServices;
using QUASALIA.B3Frameworks.Attributes; 

namespace QUASALIA.B3Frameworks
{
    /// <summary>
    /// 框架配置
    /// </summary>
    [ConfigurationEnabled]
    public class B3FrameworksConfig
    {
        /// <summary>
        /// The four WeChat identity settings default to empty strings, and nothing in this class
        /// checks that they are filled in.
        /// </summary>
        private StringConfigRef mWeChatCorpID = new StringConfigRef("");
        /// <summary>
        /// 企业微信号
        /// </summary>
        [LogicName("企业微信号")]
        public StringConfigRef WeChatCorpID
        {
            // Setters replace the whole reference object, so a caller that kept the earlier
            // reference does not see the new one.
            get { return mWeChatCorpID; }
            set { mWeChatCorpID = value; }
        }
        /// <summary>
        /// The agent ID is held as a string reference, not an int, so it is handed on as text.
        /// </summary>
        private StringConfigRef mWeChatAgentID = new StringConfigRef("");
        /// <summary>
        /// 企业微信应用ID
        /// </summary>
        [LogicName("企业微信应用ID")]
        public StringConfigRef WeChatAgentID
        {
            get { return mWeChatAgentID; }
            set { mWeChatAgentID = value; }
        }
        /// <summary>
        /// The agent secret and the corp secret held at the next setting are separate values, each
        /// empty by default.
        /// </summary>
        private StringConfigRef mWeChatAgentSecret = new StringConfigRef("");
        /// <summary>
        /// 企业微信应用密钥
        /// </summary>
        [LogicName("企业微信应用密钥")]
        public StringConfigRef WeChatAgentSecret
        {
            get { return mWeChatAgentSecret; }
            set { mWeChatAgentSecret = value; }
        }
        private StringConfigRef mWeChatSecret = new StringConfigRef("");
        /// <summary>
        /// 企业微信密钥
        /// </summary>
        [LogicName("企业微信密钥")]
        public StringConfigRef WeChatSecret
        {
            get { return mWeChatSecret; }
            set { mWeChatSecret = value; }
        }
        /// <summary>
        /// This is the only boolean here that defaults to true; its label says a change takes
        /// effect only after a restart.
        /// </summary>
        private BoolConfigRef mDefaultMinPageLayout = new BoolConfigRef(true);
        /// <summary>
        /// Defaults to 6 decimal places; as a public field it is reachable both directly and
        /// through PriceBackCalculationDigit.
        /// </summary>
        public Forks.Utils.Configuration.IntConfigRef mPriceBackCalculationDigit = new IntConfigRef(6);
        /// <summary>
        /// 默认最小页面布局，重启生效
        /// </summary>
        [LogicName("默认最小页面布局(重启生效)")]
        public BoolConfigRef DefaultMinPageLayout
        {
            get
            {
                return mDefaultMinPageLayout;
            }
            set
            {
                mDefaultMinPageLayout = value;
            }
        }
        /// <summary>
        ///  单价进行反算保留的小数位数
        /// </summary>
        [LogicName("单价反算保留位数")]
        public IntConfigRef PriceBackCalculationDigit
        {
            get
            {
                return mPriceBackCalculationDigit;
            }
            set
            {
                mPriceBackCalculationDigit = value;
            }
        }
        /// <summary>
        /// Bill numbering is off by default.
        /// </summary>
        BoolConfigRef mEnableBillCode = new BoolConfigRef(false);
        /// <summary>
        /// 是否开启单据编号等功能
        /// </summary>
        [LogicName("开启单据编号")]
        public BoolConfigRef EnableBillCode
        {
            get { return mEnableBillCode; }
            set { mEnableBillCode = value; }
        }

        /// <summary>
        /// Empty by default; this class neither parses the rule nor ties it to EnableBillCode.
        /// </summary>
        StringConfigRef mBillCodeRole = new StringConfigRef("");
        /// <summary>
        /// 单据编号的规则 
        /// </summary>
        [LogicName("单据编号规则")]
        public StringConfigRef BillCodeRole
        {
            get { return mBillCodeRole; }
            set { mBillCodeRole = value; }
        }

        /// <summary>
        /// Defaults to false, so unchecked bills may be printed unless this is set.
        /// </summary>
        BoolConfigRef mDisablePrintNotCheck = new BoolConfigRef(false);
        /// <summary>
        /// 单据未审核不能打印
        /// </summary>
        [LogicName("单据未审核不能打印")]
        public BoolConfigRef DisablePrintNotCheck
        {
            get { return mDisablePrintNotCheck; }
            set { mDisablePrintNotCheck = value; }
        }

        BoolConfigRef mBackMessageMustGiven = new BoolConfigRef(false);
        /// <summary>
        /// 部门工作流，退回对象必须输入原因
        /// </summary>
        [LogicName("部门工作流退回必须输入原因")]
        [FendaVan.WebPluginFramework.ConfigurationItemDescription("默认否,不必输入")]
        public BoolConfigRef BackMessageMustGiven
        {
            get { return mBackMessageMustGiven; }
            set { mBackMessageMustGiven = value; }
        }
        /// <summary>
        /// Stored as a plain int with default -1; nothing here enforces a lower bound, so values
        /// such as 0 or -5 are kept as given.
        /// </summary>
        IntConfigRef mWorkFlowOverDays = new IntConfigRef(-1);
        /// <summary>
        /// 部门工作流，超期处理
        /// </summary>
        [FendaVan.WebPluginFramework.ConfigurationItemDescription("单据进入工作流后，如果单据在流程中停留N天未完毕，则产生预警。单位为天数 默认-1。-1代表不发送警告")]
        [LogicName("部门工作流超期未处理产生预警")]
        public IntConfigRef WorkFlowOverDays
        {
            get { return mWorkFlowOverDays; }
            set { mWorkFlowOverDays = value; }
        }
        /// <summary>
        /// Backing field for CheckBillStateWhenAccountingUnitEnd, which defaults to false.
        /// </summary>
        BoolConfigRef mCheckBillStteWhenAccountingUnitEnd = new BoolConfigRef(false);
        /// <summary>
        /// 会计单位结账，是否检查单据状态
        /// </summary>
        [LogicName("会计单据结账时检查单据状态")]
        public BoolConfigRef CheckBillStateWhenAccountingUnitEnd
        {
            get { return mCheckBillStteWhenAccountingUnitEnd; }
            set { mCheckBillStteWhenAccountingUnitEnd = value; }
        }
       

        /// <summary>
        /// Empty by default, and the address format is not checked here.
        /// </summary>
        StringConfigRef mWeichatTransferServiceUrl = new StringConfigRef("");
        /// <summary>
        /// 微信中转服务url
        /// </summary>
        [LogicName("微信中转服务地址")]
        public StringConfigRef WeichatTransferServiceUrl
        {
            get { return mWeichatTransferServiceUrl; }
            set { mWeichatTransferServiceUrl = value; }
        }
        /// <summary>
        /// 部门工作流，微信审批功能开关
        /// </summary>
        global::Forks.Utils.Configuration.BoolConfigRef mWorkFlowWeChatApproveEnabled = new Forks.Utils.Configuration.BoolConfigRef(false);
        /// <summary>
        /// 部门工作流，微信审批功能开关
        /// </summary>
        [LogicName("部门工作流支持微信审批")]
        public global::Forks.Utils.Configuration.BoolConfigRef WorkFlowWeChatApproveEnabled
        {
            // Like the other settings, the getter hands out the shared reference object rather
            // than a copy of its value.
            get { return mWorkFlowWeChatApproveEnabled; }
            set { mWorkFlowWeChatApproveEnabled = value; }
        }
        /// <summary>
        /// This is the only setting marked DomainConfigurationItem, whose constructor switches its
        /// variable name to DomainID; its label says a change applies after a restart.
        /// </summary>
        IntListConfigRef mIgnoreClosedCheckBillTypes = new IntListConfigRef(Forks.Utils.Collections.EnumerableUtil.Null<int>());
        /// <summary>
        /// 不受结账限制的单据类型
        /// </summary>
        [LogicName("不受结账限制的单据类型(重启后生效)")]
        [DomainConfigurationItem]
        public Forks.Utils.Configuration.IntListConfigRef IgnoreClosedCheckBillTypes
        {
            get
            {
                return mIgnoreClosedCheckBillTypes;
            }
            set
            {
                mIgnoreClosedCheckBillTypes = value;
            }
        }
        /// <summary>
        /// 是否开启扫面登录
        /// </summary>
        global::Forks.Utils.Configuration.BoolConfigRef mQUASALIAScanLoginEnabled = new Forks.Utils.Configuration.BoolConfigRef(false);
        /// <summary>
        /// 是否开启扫面登录
        /// </summary>
        [LogicName("开启微信公众号登录")]
        public global::Forks.Utils.Configuration.BoolConfigRef QUASALIAScanLoginEnabled
        {
            get { return mQUASALIAScanLoginEnabled; }
            set { mQUASALIAScanLoginEnabled = value; }
        }
        /// <summary>
        /// Defaults to false; this class keeps it independent of QUASALIAScanLoginEnabled and
        /// WorkWeixinLoginEnabled, with no cross-check between them.
        /// </summary>
        Forks.Utils.Configuration.BoolConfigRef mPasswordLoginClosed = new Forks.Utils.Configuration.BoolConfigRef(false);
        /// <summary>
        /// 取消密码登录
        /// </summary>
        [LogicName("关闭用户名密码登录")]
        public Forks.Utils.Configuration.BoolConfigRef PasswordLoginClosed
        {
            get
            {
                return mPasswordLoginClosed;
            }
            set
            {
                mPasswordLoginClosed = value;
            }
        }

        /// <summary>
        /// 是否开启企业微信扫码登录
        /// </summary>
        global::Forks.Utils.Configuration.BoolConfigRef mWorkWeixinLoginEnabled = new Forks.Utils.Configuration.BoolConfigRef(false);
        /// <summary>
        /// 是否开启企业微信扫码登录
        /// </summary>
        [LogicName("开启企业微信登录")]
        public global::Forks.Utils.Configuration.BoolConfigRef WorkWeixinLoginEnabled
        {
            get
            {
                return mWorkWeixinLoginEnabled;
            }
            set
            {
                mWorkWeixinLoginEnabled = value;
            }
        }

        /// <summary>
        /// The four SMS settings are separate references; the sign, access key and secret default
        /// to empty, while the service address has a preset default.
        /// </summary>
        global::Forks.Utils.Configuration.StringConfigRef mAliyunSMSSign = new Forks.Utils.Configuration.StringConfigRef("");
        /// <summary>
        /// 阿里云 短信服务 签名名称，文案内容
        /// </summary>
        [LogicName("阿里云短信/签名")]
        public global::Forks.Utils.Configuration.StringConfigRef AliyunSMSSign
        {
            get { return mAliyunSMSSign; }
            set { mAliyunSMSSign = value; }
        }
        /// <summary>
        /// The access key and the access secret are kept as separate string references, each empty
        /// until filled.
        /// </summary>
        global::Forks.Utils.Configuration.StringConfigRef mAliyunSMSAccessKey = new Forks.Utils.Configuration.StringConfigRef("");
        /// <summary>
        /// 阿里云 短信服务 访问用户标识
        /// </summary>
        [LogicName("阿里云短信/访问键")]
        public global::Forks.Utils.Configuration.StringConfigRef AliyunSMSAccessKey
        {
            get { return mAliyunSMSAccessKey; }
            set { mAliyunSMSAccessKey = value; }
        }
        global::Forks.Utils.Configuration.StringConfigRef mAliyunSMSAccessSecret = new Forks.Utils.Configuration.StringConfigRef("");
        /// <summary>
        /// 阿里云 短信服务 访问校验码
        /// </summary>
        [LogicName("阿里云短信/访问密钥")]
        public global::Forks.Utils.Configuration.StringConfigRef AliyunSMSAccessSecret
        {
            get { return mAliyunSMSAccessSecret; }
            set { mAliyunSMSAccessSecret = value; }
        }

        /// <summary>
        /// The only string setting whose default is not empty.
        /// </summary>
        global::Forks.Utils.Configuration.StringConfigRef mAliyunSMSServiceUrl = new Forks.Utils.Configuration.StringConfigRef("https://dysmsapi.aliyuncs.com/");
        /// <summary>
        /// 阿里云 短信服务 地址
        /// </summary>
        [LogicName("阿里云短信/服务地址")]
        public global::Forks.Utils.Configuration.StringConfigRef AliyunSMSServiceUrl
        {
            get { return mAliyunSMSServiceUrl; }
            set { mAliyunSMSServiceUrl = value; }
        }

        /// <summary>
        /// Empty by default; which storage scheme names are valid is not checked in this class.
        /// </summary>
        Forks.Utils.Configuration.StringConfigRef mAttachmentStorageName = new Forks.Utils.Configuration.StringConfigRef("");

        /// <summary>
        /// 附件存储方案
        /// </summary>
        [LogicName("附件存储方案")]
        public Forks.Utils.Configuration.StringConfigRef AttachmentStorageName
        {
            get { return mAttachmentStorageName; }
            set { mAttachmentStorageName = value; }
        }


        //报警消息的发送方式
        Forks.Utils.Configuration.IntListConfigRef mAlarmMessageSendTypes = new Forks.Utils.Configuration.IntListConfigRef();
        /// <summary>
        /// 报警消息的发送方式
        /// </summary>
        [FendaVan.WebPluginFramework.ConfigurationItemGroup("系统设置")]
        [FendaVan.WebPluginFramework.ConfigurationItemDescription("1 短信 2 企业微信 3 消息推送")]
        [LogicName("报警消息发送方式")]
        public Forks.Utils.Configuration.IntListConfigRef AlarmMessageSendTypes
        {
            // Returns the list reference built with the parameterless IntListConfigRef
            // constructor; the codes in it are not checked against the described values here.
            get { return mAlarmMessageSendTypes; }
            set { mAlarmMessageSendTypes = value; }
        }
        /// <summary>
        /// 构建一个对象
        /// </summary>
        public B3FrameworksConfig()
        {
            // Field initialisers run before this body, so every reference already holds its
            // default when this object is passed to Fill.
            Forks.Utils.Configuration.ConfigurationUtil.Fill(this);
        }
    }
}
