/*
 * Holds the application-wide authentication chain, subsystem list and license cache in static
 * fields. Init must run first: it builds EasyAuth with the expiry, password and license plugins in
 * that order, starts it and hooks message check-in when running as a web portal, initialises
 * CryptoService from the dog bytes, loads systems.xml, and registers Reset so a framework reset
 * clears this state. The EasyAuth and Systems getters check that their fields are set. Licenses
 * are loaded lazily under a lock, one decrypted .lic file per subsystem, and the registration
 * methods splice custom plugins in among the built-in ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using Quasalia.MainSystem.Auth;
using Quasalia.MainSystem.License;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DFXaml2;
using Forks.Utils;
using Forks.Utils.IO;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.License;
using FendaVan.WebPluginFramework.Messaging;

namespace Quasalia.MainSystem
{
    public static class Global
    {
        private static readonly Logger mLog = new Logger("Global");

        //静态构造中不运行其他的静态构造或方法，我们通过外部调用其他的方法来初始化.
        public static void WeChatLoginAndRedirect(string wechatCode, string redirectUrl)
        {
            // PasswordAuth returns at once for SkipPasswordAuth, and LicenseAuth reads "User", so
            // a plugin in the chain must turn wechat_code into a "User" entry before that.
            var d = new Dictionary<string, object>();
            d.Add("SkipPasswordAuth", true);
            d.Add("wechat_code", wechatCode);

            Global.EasyAuth.Auth(d);
            var user = (WpfUser) d["User"];
            //我们把验证成功的用户的Ticket放到cookie中.
            var cookie = new HttpCookie("EasyAuth", EasyAuth.GetUserTicket(user)) {Path = AspUtil.ApplicationPath};
            HttpContext.Current.Response.SetCookie(cookie); 
            // Only relative or same-host URLs are followed; anything else redirects to the
            // application root.
            HttpContext.Current.Response.Redirect(IsLocalUrl(redirectUrl) ? redirectUrl : AspUtil.ApplicationPath); 
        }

        private static bool IsLocalUrl(string url)
        {
            // Protocol-relative and backslash-prefixed forms and control characters are refused
            // first, since browsers can read them as pointing at another host.
            if (string.IsNullOrEmpty(url) || url.Any(char.IsControl) || url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
            {
                return false;
            }
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri))
            {
                return false;
            }
            if (!uri.IsAbsoluteUri)
            {
                // A relative URI that passed the prefix checks above counts as local.
                return true;
            }
            var current = HttpContext.Current.Request.Url;
            // Absolute URLs must be http or https and share this request's host, compared
            // case-insensitively; the port is not compared.
            return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                   && string.Equals(uri.Host, current.Host, StringComparison.OrdinalIgnoreCase);
        }

        public static void Init()
        {
            mLog.Info("Init UserSystem...");
            mEasyAuth = InitPam();
            // The ticket service and the check-in hook are set up only for the web portal start-up
            // type.
            if (Wpf.StartUpType == StartUpType.WebPortal)
            {
                EasyAuth.Start(); 
                ((WpfDispatch)Wpf.MessageDispatch).UserCheckIn = (id)=>
                {
                    WpfUser user;
                    // The id is formatted with "N" before lookup, and the user found is not used
                    // further.
                    EasyAuth.TryGetAndCheckIn(id.ToString("N"),out user);
                };
            }
            mLog.Debug("Init CyptoService...");
            // CryptoService has to be initialised before Licenses is read, since LoadLicense
            // decrypts each file through it.
            CryptoService.Init(ReadDog());
            InitSystemManager();
            // Registering Reset lets a framework reset drop the state built here so Init can run
            // again.
            ResetUtil.Add(Reset);
        }

        internal static SystemManager Systems
        {
            get
            {
                PCheck.IsNotNull(mSystems, "Global没有初始化");
                return mSystems;
            }
        }

        /// <summary>
        /// mSystems为这个网站下面所有项目子系统的列表.每个系统都是一个Assembly.
        /// </summary>
        static SystemManager mSystems;

        private static void InitSystemManager()
        {
            // systems.xml from the config folder is loaded through DFXamlUtil and cast to
            // SystemCollection.
            var systems = (SystemCollection) DFXamlUtil.Load(FS.OpenRead(Path.Combine(Wpf.Settings.ConfigFolder, "systems.xml")));
            mSystems = new SystemManager(systems);

        }

        /// <summary>
        /// Defaults to a creator that returns null until RegisterCustomerLoginControlCreator
        /// replaces it.
        /// </summary>
        internal static Func<Control> mCustomLoginControlCreator = () => null;

        /// <summary>
        /// 重置为初始状态
        /// </summary>
        private static void Reset()
        {
            mEasyAuth = null;
            mSystems = null;
            mLicenses = null;
            //mCustomLoginControlCreator不清空，因为这个是属于项目前置构造所添加的功能.
        }

        static EasyAuth mEasyAuth;

        private static EasyAuth InitPam()
        {
            var auth = new EasyAuth();
            // Order matters: the expiry check runs first, PasswordAuth then sets "User", and
            // LicenseAuth reads it.
            auth.InitAuth(
                new UnitExpireAuth(),
                new PasswordAuth(),
                new LicenseAuth());
            // Each sign-out is reported to LicenseMan.Info.OnLogout, the counterpart of
            // RequestLogin in LicenseAuth.
            auth.UserSignOut += (sender, e) => LicenseMan.Info.OnLogout(e.User);
            return auth;
        }

        internal static EasyAuth EasyAuth
        {
            get
            {
                PCheck.IsNotNull(mEasyAuth);
                return mEasyAuth;
            }
        }

        /// <summary>
        /// 向PAM注册一个插件        
        /// </summary>
        /// <param name="plguin"></param>
        public static void RegisterCustomPam(IAuthPlugin plguin)
        {
            // Inserts just before the last plugin: with [Expire, Password, License] the count is
            // 3, so the plugin goes to index 2 and the assert finds it at 4 - 2 = 2, right before
            // LicenseAuth.
            EasyAuth.Plugins.Insert(EasyAuth.Plugins.Count - 1, plguin);
            PCheck.Assert(object.ReferenceEquals(plguin,
                                                 EasyAuth.Plugins[EasyAuth.Plugins.Count - 2]));
        }

        public static void RegisterCustomPrePam(IAuthPlugin plugin)
        {
            // Index 1 places the plugin after the expiry check and before PasswordAuth, so it runs
            // before the password step reads its keys.
            EasyAuth.Plugins.Insert(1,plugin);
        }

        public static void RegisterCustomerLoginControlCreator(Func<Control> creator)
        {
            mCustomLoginControlCreator = creator;
        }

        internal static byte[] ReadDog()
        {
            // On the three listed platform types the dog bytes come from the signed CloudDog file;
            // any other platform reads the embedded base64 resource.
            if (Wpf.Platform.GetType() == typeof(CloudWindowsPlatform) || Wpf.Platform.GetType() == typeof(B3BelmeRexPlatform) || Wpf.Platform.GetType() == typeof(CloudServicePlatform))
            {
                return CloudDog.ReadDog();
            }
            else
            {
                using (var sr = new StreamReader(ResourcesUtil.GetResourceStream("Quasalia.MainSystem.debug.dog")))
                {
                    return Convert.FromBase64String(sr.ReadToEnd());
                }
            }
        }


        public static IDictionary<string, LicenseInfo> Licenses
        {
            get
            {
                // The lock ensures concurrent first readers load the licenses only once; later
                // calls return the cached dictionary until Reset clears it.
                lock (LicensesLock)
                {
                    if (mLicenses == null)
                    {
                        mLicenses = LoadLicenses();
                    }
                    return mLicenses;
                }
            }

        }

        static readonly object LicensesLock = new object();


        static IDictionary<string, LicenseInfo> mLicenses;

        private static IDictionary<string, LicenseInfo> LoadLicenses()
        {
            // Keys are subsystem names; two systems with the same Name make ToDictionary throw.
            return Systems.ToDictionary(x => x.Name, LoadLicense);
        }

        private static LicenseInfo LoadLicense(System sys)
        {
            // Example: a system named Sales reads Sales.lic from the config folder.
            string licFile = Path.Combine(Wpf.Settings.ConfigFolder, sys.Name + ".lic");
            try
            {
                return LicenseInfo.Load(CryptoService.SGetDeCryptoStream(FS.OpenRead(licFile)));
            }
            catch(Exception ex)
            {
                // Any open or decrypt failure is wrapped with the system's name, keeping the
                // original as the inner exception.
                throw new Exception(string.Format("读取{0}的授权文件失败", sys.Name), ex);
            }
        }
    }
}
