using FendaVan.WebPluginFramework;
using Forks.Utils.Configuration;
using Forks.EnterpriseServices;

namespace Quasalia.MainSystem
{
    [ConfigurationEnabled]
    public class MainSystemConfig
    {

        private StringConfigRef _loginPrompt = (StringConfigRef)"";

        public MainSystemConfig() { ConfigurationUtil.Fill(this); }

        [LogicName("登录提示标签")]
        public StringConfigRef LoginPrompt
        {
            get { return _loginPrompt; }
            set { _loginPrompt = value; }
        }

        StringConfigRef mCustomerServiceUrl = (StringConfigRef)"http://service.example/";
        [LogicName("客户服务地址")]
        public StringConfigRef CustomerServiceUrl
        {
            get { return mCustomerServiceUrl; }
            set { mCustomerServiceUrl = value; }
        }

		StringConfigRef mCustomerServiceProxy = (StringConfigRef)"";
        [LogicName("访问客户服务代理")]
        public StringConfigRef CustomerServiceProxy
        {
            get { return mCustomerServiceProxy; }
            set { mCustomerServiceProxy = value; }
        }
		
		StringConfigRef mInternetAccessAddress = (StringConfigRef)"";
        [LogicName("公网访问地址")]
        public StringConfigRef InternetAccessAddress
        {
            get { return mInternetAccessAddress; }
            set { mInternetAccessAddress = value; }
        }

        StringConfigRef mBpnsServerUrl = (StringConfigRef)"http://203.0.113.10:2048/";
        [LogicName("Bpns服务地址")]
        public StringConfigRef BpnsServerUrl
        {
            get { return mBpnsServerUrl; }
            set { mBpnsServerUrl = value; }
        }

        StringConfigRef mBpnsApiKey = (StringConfigRef)"";
        [LogicName("Bpns Api Key")]
        public StringConfigRef BpnsApiKey
        {
            get { return mBpnsApiKey; }
            set { mBpnsApiKey = value; }
        }

        IntConfigRef mPasswordMinLength = (IntConfigRef)0;
        [ConfigurationItemGroup("密码策略")]
        [LogicName("密码最小长度")]
        public IntConfigRef PasswordMinLength
        {
            get { return mPasswordMinLength; }
            set { mPasswordMinLength = value; }
        }

        IntConfigRef mInitedPasswordMaxLoginCount = (IntConfigRef)0;
        [LogicName("初始密码最大登录次数")]
        [ConfigurationItemGroup("密码策略")]
        public IntConfigRef InitedPasswordMaxLoginCount
        {
            get { return mInitedPasswordMaxLoginCount; }
            set { mInitedPasswordMaxLoginCount = value; }
        }
        
        IntConfigRef mPasswordSmalLetterMinCount = (IntConfigRef)0;
        [ConfigurationItemGroup("密码策略")]
        [LogicName("密码最少小写字母数")]
        public IntConfigRef PasswordSmalLetterMinCount
        {
            get { return mPasswordSmalLetterMinCount; }
            set { mPasswordSmalLetterMinCount = value; }
        }
        
        IntConfigRef mPasswordCaptionLetterMinCount = (IntConfigRef)0;
        [LogicName("密码最少大写字母数")]
        [ConfigurationItemGroup("密码策略")]
        public IntConfigRef PasswordCaptionLetterMinCount
        {
            get { return mPasswordCaptionLetterMinCount; }
            set { mPasswordCaptionLetterMinCount = value; }
        }
        
        IntConfigRef mPasswordMaxDays = (IntConfigRef)int.MaxValue;
        [LogicName("密码最大使用天数")]
        [ConfigurationItemGroup("密码策略")]
        public IntConfigRef PasswordMaxDays
        {
            get { return mPasswordMaxDays; }
            set { mPasswordMaxDays = value; }
        }

        IntConfigRef mPasswordNumberMinCount = (IntConfigRef)0;
        [LogicName("密码最少数字")]
        [ConfigurationItemGroup("密码策略")]
        public IntConfigRef PasswordNumberMinCount
        {
            get { return mPasswordNumberMinCount; }
            set { mPasswordNumberMinCount = value; }
        }

        IntConfigRef mPasswordOtherSymbolsMinCount = (IntConfigRef)0;
        [LogicName("密码最少其他符号(数字字母外)数")]
        [ConfigurationItemGroup("密码策略")]
        public IntConfigRef PasswordOtherSymbolsMinCount
        {
            get { return mPasswordOtherSymbolsMinCount; }
            set { mPasswordOtherSymbolsMinCount = value; }
        }

        IntConfigRef mMaxLoginErrorCount = (IntConfigRef)0;
        /// <summary>
        /// 锁定密码错误
        /// </summary>
        [ConfigurationItemGroup("密码策略")]
        [LogicName("密码最大错误数")]
        public IntConfigRef MaxLoginErrorCount
        {
            get { return mMaxLoginErrorCount; }
            set { mMaxLoginErrorCount = value; }
        }
       
        IntConfigRef mLoginErrorLockMinutes = (IntConfigRef)10;
        /// <summary>
        /// 锁定密码错误
        /// </summary>
        [ConfigurationItemGroup("密码策略")]
        [LogicName("密码错误锁定时间(分钟)")]
        public IntConfigRef LoginErrorLockMinutes
        {
            get { return mLoginErrorLockMinutes; }
            set { mLoginErrorLockMinutes = value; }
        }
        
       
         
        StringConfigRef mPasswordPolicyPrompt = "";
        /// <summary>
        /// 密码策略提示
        /// </summary>
        [LogicName("密码策略提示")]
        [ConfigurationItemGroup("密码策略")]
        public StringConfigRef PasswordPolicyPrompt
        {
            get { return mPasswordPolicyPrompt; }
            set { mPasswordPolicyPrompt = value; }
        }             
        
        BoolConfigRef mNotAllowMultipleLogin =false ;
        /// <summary>
        /// 不允许同一用户多个登录
        /// </summary>
        [ConfigurationItemGroup("密码策略")]
        [LogicName("不允许同一用户多个登录")]
        public BoolConfigRef NotAllowMultipleLogin
        {
            get { return mNotAllowMultipleLogin; }
            set { mNotAllowMultipleLogin = value; }
        }

        IntConfigRef mPasswordHistoryNotRepeatCount = (IntConfigRef)0;
        /// <summary>
        /// 最近x条密码不允许重复
        /// </summary>
        [LogicName("最近x条密码不允许重复")]
        [ConfigurationItemGroup("密码策略")]
        public IntConfigRef PasswordHistoryNotRepeatCount
        {
            get { return mPasswordHistoryNotRepeatCount; }
            set { mPasswordHistoryNotRepeatCount = value; }
        }

        StringConfigRef mWindowName= (StringConfigRef)"";
        [LogicName("窗口名称")]
        [ConfigurationItemDescription("这个设置只有在多个产品间导航的时候才有意义，一般情况下请忽略")]
        public StringConfigRef WindowName
        {
            get { return mWindowName; }
            set { mWindowName = value; }
        }

        BoolConfigRef mQUASALIALoginServiceEnabled = (BoolConfigRef)false;
        [BindToFeature("MainSystem.0008")]
        [LogicName("启用BWP登录服务")]
        public BoolConfigRef QUASALIALoginServiceEnabled
        {
            get { return mQUASALIALoginServiceEnabled; }
            set { mQUASALIALoginServiceEnabled = value; }
        }
    }
}
