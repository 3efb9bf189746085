/*
 * Central static entry point that picks the hosting platform, builds the ordered list of
 * initialisation steps and holds process-wide state. That state includes settings, parameters,
 * user cache, temp files and the messaging dispatch and switch. Init reads
 * config/PlatformConfig.txt to choose the platform, creates the InitContext once and queues steps
 * whose order matters, since later steps read state that earlier ones set. Most accessors throw
 * through PCheck until their step has run. Reset, registered with ResetUtil, clears that state so
 * a later Init can rebuild it. Messaging objects are created lazily on first access and depend on
 * whether the MainSystem plugin is installed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.Messaging;
using Forks.Utils;
using Forks.Utils.Configuration;
using Forks.Utils.Logging;
using Forks.Utils.Reflection;
using FendaVan.WebPluginFramework.DefinedParameters;
using FendaVan.WebPluginFramework.Initing;
using FendaVan.WebPluginFramework.Plugins;
using FendaVan.WebPluginFramework.Messaging;
using System.Diagnostics;
using Forks.Utils.IO;
using Forks.EnterpriseServices.ReportServices;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.BL;
using Switch = Forks.EnterpriseServices.Messaging.Switch;

namespace FendaVan.WebPluginFramework {
    public static class Wpf {
        /// <summary>
        /// Defaults to WindowsPlatform; Init replaces it only when a platform config file names
        /// another platform.
        /// </summary>
        static IPlatform mPlatform = new WindowsPlatform();
        public const string SystemPluginName = "System";

        static Logger mLog = new Logger("Wpf");

        /// <summary>
        /// Replaced with a fresh manager by Reset; ParameterAccessor instances wrap whichever
        /// manager is current when they are created.
        /// </summary>
        static ParameterManager mParameterManager = new ParameterManager();
        public static IPlatform Platform {
            get { return mPlatform; }
        }

        static WpfSettings mSettings;
        public static WpfSettings Settings {
            get {
                PCheck.IsNotNull(mSettings, "Init() First??");
                return mSettings;
            }
        }

        static StartUpType mStartUpType;
        public static StartUpType StartUpType {
            get { return mStartUpType; }
        }

        static bool mInited;
        public static bool Inited {
            get { return mInited; }
            set {
                PCheck.Assert(value); // 只能从false->true
                PCheck.Assert(!mInited); // 确保只执行了一次
                mInited = value;
            }
        }

        static void InitLog(string configFolder, StartUpType startUpType) {
            Log.Init(Platform.CreateLogHanlder(configFolder, startUpType));
        }

        /// <summary>
        /// Creates the parameter accessor and loads Parameters.txt from the init context's config
        /// folder into the default ConfigurationCenter.
        /// </summary>
        internal sealed class LoadParameters : IInitStep {
            public void Execute(InitContext context) {

                mParameters = new ParameterAccessor(mParameterManager);

                string parameterFile = GetParametersFile(context.ConfigFolder);

                ConfigurationCenter defaultCenter = ConfigurationCenter.Default;
                defaultCenter.Load(parameterFile);

                // Changed is raised before the save handler is attached, so the initial load
                // notifies listeners without writing the file back. Every later change saves to
                // Parameters.txt under Wpf.Settings.ConfigFolder, so Settings must be set by then.
                defaultCenter.RaiseChanged();
                defaultCenter.Changed += () => ConfigurationCenter.Default.Save(GetParametersFile(Wpf.Settings.ConfigFolder));
            }

            private static string GetParametersFile(string dir) {
                return Path.Combine(dir, "Parameters.txt");
            }

            public string Name {
                get { return "LoadParameters"; }
            }
        }

        static InitContext mInitializer;

        /// <summary>
        /// Platform selection and the start-up type run on every call, but the step list is built
        /// only while mInitializer is null. A repeated call without Reset therefore returns the
        /// same context with its original steps.
        /// </summary>
        public static InitContext Init(string webFolder, StartUpType startType) {
            string platformFile = Path.Combine(webFolder, "config/PlatformConfig.txt");
            if (File.Exists(platformFile)) {
                string platformName = File.ReadAllText(platformFile, Encoding.UTF8);
                // The file content is compared exactly, so trailing whitespace or a newline makes
                // the name unknown and Init throws.
                if (platformName == "CloudWindowsPlatform" || platformName == "AliyunWindowsPlatform") {
                    mPlatform = new CloudWindowsPlatform();
                }
                else if (platformName == "B3BelmeRexPlatform") {
                    mPlatform = new B3BelmeRexPlatform();
                }
                else if (platformName == "CloudServicePlatform") {
                    mPlatform = new CloudServicePlatform();
                }
                else {
                    throw new Exception(string.Format("未知的平台:{0}", platformName));
                }
            }

            Trace.TraceInformation("Current Platform is {0}", Platform.GetType().Name);

            mStartUpType = startType;

            if (mInitializer == null) {

                mInitializer = new InitContext(webFolder, startType);

                // Logging is set up before any step is queued, so steps can log from the start.
                InitLog(mInitializer.ConfigFolder, startType);

                mInitializer.AddStep(new InitUnHandledException());
                mInitializer.AddStep(new InitUserCache());
                // The settings step must precede every step that reads Wpf.Settings, such as
                // InitTempFileUtil.
                mInitializer.AddStep(new InitWpfSettings());

                // The OR equals Test only when startType has no bits outside Test, so the
                // temp-file step is queued for Test alone and not for Test combined with other
                // flags.
                if ((startType | StartUpType.Test) == StartUpType.Test) {
                    mInitializer.AddStep(new InitTempFileUtil());
                }

                mInitializer.AddStep(new InitExtPropertyStore());
                mInitializer.AddStep(new InitLookupValue());

                mInitializer.AddStep(new InitDataForm());

                mInitializer.AddStep(new InitExtFunctions());

                mInitializer.AddStep(new InitPluginManager());


                mInitializer.AddStep(new InitIoc());
                mInitializer.AddStep(new InitConfigCenter());

                mInitializer.AddStep(new InitMoney());
                mInitializer.AddStep(new InitNamedValue());
                mInitializer.AddStep(new InitBusinessInterface());

                // The domain-object step is skipped whenever the Package flag is set, alone or
                // together with other flags.
                if (!((startType & StartUpType.Package) == StartUpType.Package)) {
                    mInitializer.AddStep(new InitDomainObject());
                }

                mInitializer.AddStep(new InitFolderControl());

                // Exact equality: these report, ERT, warning-engine and temp-file start steps run
                // only for a plain Run start-up, not when Run is combined with other flags.
                if (startType == StartUpType.Run) {
                    mInitializer.AddStep(new InitReportService());
                    mInitializer.AddStep(new InitErt());
                    mInitializer.AddStep(new StartWarningEngine());
                    mInitializer.AddStep(new StartTempFileUtil());
                }
            }

            // Reset is registered on every call, not only when the step list is first built.
            ResetUtil.Add(Reset);

            return mInitializer;
        }

        public static void ShutDown() { }

        static string mConnectionString;

        internal static string ConnectionString {
            // Resolved once from the start-up type and cached. Reset does not clear this field, so
            // the cached value outlives a reset.
            get { return mConnectionString ?? (mConnectionString = InitDomainObject.ResolveSqlConnection(mStartUpType)); }
        }


        /// <summary>
        /// With MainSystem installed, the dispatch is bound to the message switch. Otherwise it is
        /// built without one, which avoids a loop because CreateSwitch then needs the dispatch.
        /// </summary>
        static Dispatch CreateDispatch() {
            if (PluginManager.Current.Installed("MainSystem")) {
                return new WpfDispatch(Wpf.MessageSwitch);
            }

            return new WpfDispatch();
        }

        /// <summary>
        /// On a subsystem (no MainSystem plugin), local messages are routed to this process's
        /// dispatch under the subsystem alias. Everything without an explicit target defaults to
        /// MainSystem over HTTP. That endpoint is the MainSystemRootUrl parameter joined with
        /// MessagingHandler.aspx. On the main system, the switch keeps only what WpfSwitchService
        /// provides.
        /// </summary>
        static Switch CreateSwitch() {
            var s = new Switch(new WpfSwitchService());

            if (!PluginManager.Current.Installed("MainSystem")) {
                s.UpdateEndPoint(Wpf.SubSystem, EndPoint.Local(MessageDispatch));
                s.SetSelfAlias(Wpf.SubSystem);

                string mainSystemUrl = MainSystemRootUrl;
                IEndPoint mainSystem = EndPoint.Http(UrlPath.Combine(mainSystemUrl, "MessagingHandler.aspx"), new HttpClient());
                s.UpdateEndPoint("MainSystem", mainSystem);
                s.SetDefaultAlias("MainSystem");
            }

            return s;
        }

        public static string MainSystemRootUrl {
            get { return Parameters.AsString("System.MainSystemRootUrl"); }
        }

        /// <summary>
        /// Clears state so Init can run again from scratch. The platform, start-up type and cached
        /// connection string are left as they were.
        /// </summary>
        static void Reset() {
            mParameterManager = new ParameterManager();
            mInitializer = null;
            mUsersCache = null;
            mSettings = null;
            BLContext.Current = null;
            mParameters = null;
            mTempFileUtil.EDispose();
            mTempFileUtil = null;
            mMessageDispatch = null;
            mMessageSwitch = null;
            mSubSystem = null;
            mLockDown = null;
        }

        public static bool RoleSchemaEnabled
        {
            get
            {
                // Schemas count as enabled only when more than one is defined; a single schema
                // behaves like none.
                return Settings.RoleSchemas.Count > 1;
            }
        }

        public static bool RoleSchemaDefined(string roleSchema)
        {
            return Settings.RoleSchemas.Contains(roleSchema);
        }

        static ParameterAccessor mParameters;
        public static ParameterAccessor Parameters {
            get {
                PCheck.IsNotNull(mParameters, "Wpf还没有初始化");
                return mParameters;
            }
        }

        static TempFileUtil mTempFileUtil;
        public static TempFileUtil TempFileUtil {
            get {
                PCheck.IsNotNull(mTempFileUtil, "Wpf还没有初始化");
                return mTempFileUtil;
            }
        }

        public static ParameterManager ParameterManager {
            get { return mParameterManager; }
        }


        static Dispatch mMessageDispatch;
        internal static Dispatch MessageDispatch {
            // EnsureInitialized may run the factory on several racing threads, but only one result
            // is stored and returned to all of them.
            get { return LazyInitializer.EnsureInitialized(ref mMessageDispatch, Wpf.CreateDispatch); }
        }

        static Switch mMessageSwitch;
        internal static Switch MessageSwitch {
            get { return LazyInitializer.EnsureInitialized(ref mMessageSwitch, Wpf.CreateSwitch); }
        }

        static LruUserCache mUsersCache;
        internal static LruUserCache UsersCache {
            get {
                PCheck.IsNotNull(mUsersCache, "not Init()");
                return mUsersCache;
            }
        }

        class InitUserCache : IInitStep {

            public void Execute(InitContext context) {
                mUsersCache = new LruUserCache();
            }

            public string Name {
                get { return "UserCache"; }
            }
        }

        class InitWpfSettings : IInitStep {
            public void Execute(InitContext context) {
                // A non-empty connection string from the platform overrides the one parsed from
                // the settings files; an empty or null one keeps the parsed value.
                mSettings = WpfSettings.Parse(context.ConfigFolder);

                string connectionString = Wpf.Platform.ConnectionString;
                if (!string.IsNullOrEmpty(connectionString)) {
                    mSettings.mConnectionString = connectionString;
                }
            }

            public string Name {
                get { return "WpfSettings"; }
            }
        }

        class InitTempFileUtil : IInitStep {
            public void Execute(InitContext context) {
                // Reads Settings.ViewStateFolder, so it must run after InitWpfSettings.
                mTempFileUtil = Wpf.Platform.CreateTempFileUtil(Wpf.Settings.ViewStateFolder);
            }

            public string Name {
                get { return "TempFileUtil"; }
            }
        }

        class InitErt : IInitStep {
            public void Execute(InitContext context) {
                // Walks the JSON-RPC assemblies plus the assembly containing RpcRuntime once,
                // passing every type to all scanners through one group visitor. The stored-report
                // scanner is added only when the report database is enabled.
                Forks.Utils.Config.GlobalVars["ert_app"] = PluginManager.Current.SystemName;

                NamedValueScanner.Scan();

                var visitors = new List<ITypeVisitor> {
                    new RpcMethodScanner(),
                    new RpcObjectScanner(),
                    new DmoTypeIdScanner(),
                    new BlMethodScanner()
                };
                if (Wpf.Settings.ReportDbEnabled) {
                    visitors.Add(new StoredReportErtScanner());
                }
                var visitor = new GroupTypeVisitor(visitors.ToArray());

                var assemblies = PluginManager.Current.GetAssembliesByType(AssemblyFileTypes.JsonRpc);
                assemblies = assemblies.Concat(new[] { typeof(RpcRuntime).Assembly });
                TypeWalker r = new TypeWalker(assemblies);
                r.Accept(visitor);
            }

            public string Name {
                get { return "rest"; }
            }
        }

        static string mSubSystem = null;
        /// <summary>
        /// Defaults lazily to the plugin manager's system name. Setting null makes the next read
        /// fetch that name again.
        /// </summary>
        public static string SubSystem {
            get {
                if (mSubSystem == null) {
                    mSubSystem = PluginManager.Current.SystemName;
                }
                return mSubSystem;
            }

            set {
                mSubSystem = value;
            }
        }

        static string mLockDown;
        /// <summary>
        /// Each assignment appends to earlier ones on a new line, so setting "a" then "b" gives
        /// "a\nb". Every set also registers Reset again.
        /// </summary>
        public static string LockDown {
            get { return mLockDown; }
            set {
                if (mLockDown == null) {
                    mLockDown = value;
                }
                else {
                    mLockDown = mLockDown + "\n" + value;
                }

                ResetUtil.Add(Reset);
            }
        }

        /// <summary>
        /// Calls to this method are removed entirely from builds without the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        public static void UpdateConfig() {
            mLog.Debug("Update Parameters...");
            ReloadParamters();

            mLog.Debug("Reload WpfSettings...");
            // Settings.ConfigFolder is read from the current settings before they are replaced, so
            // the config folder itself cannot move this way.
            mSettings = WpfSettings.Parse(Settings.ConfigFolder);
        }

        static void ReloadParamters() {
            // Only the accessor is recreated over the same manager; Parameters.txt is not re-read
            // here.
            mParameters = new ParameterAccessor(mParameterManager);
        }
    }
}
