/*
 * Runs website start-up as a queue of steps that share one InitContext. The context fixes the web
 * folder, the start-up type and the config folder, which is the web folder's "config" path after
 * Wpf.Platform.ChangeConfigFolder has processed it. It also offers a Data dictionary that steps
 * can use to pass values along. Start executes the queued steps in the order they were added,
 * logging and timing each one that has a name. Each step class wraps the Init call of one
 * subsystem, and several read from the config folder: ioc, plugins, BoExtProperties,
 * ExtFunctions.xml and Money.xml. The domain-object step also resolves the connection string and
 * holds helpers that compare code plugin versions with the plugins recorded in the database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.Mapping;
using Forks.EnterpriseServices.ExtPropertyStore;
using Forks.EnterpriseServices.Ioc;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.Data;
using Forks.Utils.IO;
using Forks.EnterpriseServices.DFXaml2;
using FendaVan.WebPluginFramework.Install;
using FendaVan.WebPluginFramework.License;
using FendaVan.WebPluginFramework.Messages;
using FendaVan.WebPluginFramework.Plugins;
using FendaVan.WebPluginFramework.Settings;
using IDmoSession = Forks.EnterpriseServices.DomainObjects2.IDmoSession;
using FendaVan.WebPluginFramework.BLExports;
using FendaVan.WebPluginFramework.BIPlugins;

namespace FendaVan.WebPluginFramework.Initing
{

    /// <summary>
    /// 网站初始化
    /// </summary>
    public class InitContext
    {
        private readonly string mWebFolder;
        private readonly string mConfigFolder;
        private readonly StartUpType mStartUpType;
        /// <summary>
        /// Scratch store shared by all steps of one run; the keys and value types are whatever
        /// cooperating steps agree on.
        /// </summary>
        private readonly IDictionary<string, object> mData;
        private readonly Queue<IInitStep> mStepQueue;
        public InitContext(string webFolder, StartUpType startUpType)
        {
            mWebFolder = webFolder;
            mStartUpType = startUpType;
            mData = new Dictionary<string, object>();
            mStepQueue = new Queue<IInitStep>();
            // Stores the value returned by ChangeConfigFolder, not the combined path itself, so
            // every step that reads ConfigFolder sees the platform's choice.
            mConfigFolder = Wpf.Platform.ChangeConfigFolder(Path.Combine(webFolder, @"config"));
        }

        public string WebFolder
        {
            get { return mWebFolder; }
        }

        public string ConfigFolder
        {
            get { return mConfigFolder; }
        }

        public StartUpType StartUpType
        {
            get { return mStartUpType; }
        }
        public IDictionary<string, object> Data
        {
            get { return mData; }
        }

        /// <summary>
        /// Steps run first in, first out. Start re-checks the queue on every pass, so a step that
        /// calls AddStep during its own Execute gets the new step run after the ones already
        /// queued.
        /// </summary>
        public void AddStep(IInitStep step)
        {
            mStepQueue.Enqueue(step);
        }
        public void Start()
        {
            Stopwatch watch = new Stopwatch();
            log.Info("Begin init...");
            while (mStepQueue.Count != 0)
            {
                // The step stays at the head of the queue until Execute returns. If Execute
                // throws, the exception leaves Start with the failing step and all later steps
                // still queued and not run.
                var step = mStepQueue.Peek();
                var showName = step.Name;
                // A step with a null Name runs without start and end log lines or timing.
                if (showName != null)
                {
                    log.Info("Start init: " + showName);
                    watch.Reset();
                    watch.Start();
                }
                step.Execute(this);
                if (showName != null)
                {
                    watch.Stop();
                    log.Info("End init: " + showName + " using " + watch.ElapsedMilliseconds + " ms");
                }
                mStepQueue.Dequeue();
            }
            log.Info("End init");
        }

        /// <summary>
        /// 当前实例的日志器
        /// </summary>
        static Logger log = new Logger("WpfInitializer");
    }

    internal sealed class InitBusinessInterface : IInitStep
    {
        #region IInitStep 成员

        public void Execute(InitContext context)
        {
            // Initializes the business-interface factory with five plugins, in the order listed:
            // call-context wiping, DMO transaction, logging, friendly business-layer errors and
            // business-layer method events.
            BIFactory.Init(new WipeCallContextPlugin(), new DmoTransactionPlugin(),
                new LogPlugin(), new FriendlyBLErrorPlugin(), new BLMethodEventsPlugin());
        }

        public string Name
        {
            get { return "Business interface"; }
        }

        #endregion
    }

    internal sealed class InitConfigCenter : IInitStep
    {
        public void Execute(InitContext context)
        {
            Config.Init(new WpfConfig());
        }

        public string Name { get { return "Config center"; } }
    }

    internal sealed class InitDomainObject : IInitStep
    {
        private static readonly Logger Log = new Logger("InitDomainObject");
        public void Execute(InitContext context)
        {
            string conString = ResolveSqlConnection(context.StartUpType);
            // A non-zero result from Dmo.Init is treated as "already initialized". It is logged as
            // an error with the code appended and then reported through PCheck.Fail.
            int result = Dmo.Init(DbFactory.GetDmoSettings(default(DmoSettingsType), conString, Wpf.Settings));
            if (result != 0)
            {
                Log.Error("Dmo已经被初始化过了" + result);
                PCheck.Fail("Dmo已经被初始化过了" + result);
            }
            // The plugin patch runs only after Dmo.Init has been called, so it works against the
            // domain-object layer set up just above.
            new PluginPatch().Execute();
        }
        /// <summary>
        /// On a mismatch, sets Wpf.LockDown to a text table comparing versions and returns false.
        /// On a match, returns true and leaves LockDown untouched.
        /// </summary>
        internal static bool doValidDBVersion(List<Plugin> codePlguins, List<InstalledPlugin> dbPlugins)
        {
            if (!CompareVersions(codePlguins, dbPlugins))
            {
                Wpf.LockDown = GenLockDownInfo(codePlguins, dbPlugins);
                return false;
            }
            return true;
        }
        private static bool CompareVersions(ICollection<Plugin> codePlguins, ICollection<InstalledPlugin> dbPlugins)
        {
            // Extra database plugins are allowed, but more code plugins than database rows fails
            // at once. For example, code {A 1.0} against db {A 1.0, B 2.0} passes, while code {A
            // 1.0, B 2.0} against db {A 1.0} fails on the count alone.
            if (codePlguins.Count > dbPlugins.Count)
            {
                return false;
            }
            foreach (var plugin in codePlguins)
            {
                //模块匹配失败
                if (!Find(dbPlugins, plugin))
                {
                    return false;
                }
            }
            return true;
        }
        private static bool Find(IEnumerable<InstalledPlugin> plugins, Plugin codePlugin)
        {
            foreach (var plugin in plugins)
            {
                // A match needs equal name and equal version, comparing the code's AppVersion with
                // the stored Version as exact strings, so "1.0" and "1.0.0" do not match.
                if (plugin.Name == codePlugin.Name &&
                    plugin.Version == codePlugin.AppVersion)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Pads with spaces up to the given width. Longer values are appended whole, without
        /// truncation: "sales" with width 30 gets 25 spaces, while a 35-character name overflows
        /// into the next column.
        /// </summary>
        private static void AppendString(StringBuilder builder, string value, int length)
        {
            builder.Append(value);
            var appendCount = length - value.Length;
            if (appendCount > 0)
            {
                builder.Append(' ', length - value.Length);
            }
        }
        private static String GenLockDownInfo(IEnumerable<Plugin> codePlguins, IEnumerable<InstalledPlugin> dbPlugins)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("数据库版本和程序版本不一致，请升级数据库或者安装合适的程序版本");
            sb.AppendLine("模块名称            程序版本            数据库版本");

            // Collects every plugin name from either side once, so the table lists plugins that
            // exist only in code or only in the database.
            var pluginNames = codePlguins.Select(c => c.Name).Union(dbPlugins.Select(d => d.Name)).Distinct();
            // Two left joins fill a missing side with an empty string. A name that occurs more
            // than once on one side produces one row per pairing.
            var visualized = from name in pluginNames
                             join c in codePlguins on name equals c.Name into cgroup
                             from c in cgroup.DefaultIfEmpty()
                             join d in dbPlugins on name equals d.Name into dgroup
                             from d in dgroup.DefaultIfEmpty()
                             select new { Name = name, CodeVersion = (c == null ? "" : c.AppVersion), DbVersion = (d == null ? "" : d.Version) };
            foreach (var i in visualized)
            {
                // Each row is preceded by a separator line of 70 underscores.
                sb.Append('_', 70);
                sb.Append("\r\n");

                // The name and code-version columns are padded to 30 characters each; the database
                // version comes last and is not padded.
                AppendString(sb, i.Name, 30);
                AppendString(sb, i.CodeVersion, 30);
                sb.Append(i.DbVersion);
                sb.Append("\r\n");
            }
            var retValue = sb.ToString();
            return retValue;
        }

        /// <summary>
        /// Opens a fresh session and transaction context for the given connection string, reads
        /// every installed-plugin row, and disposes both when done.
        /// </summary>
        private static IList<InstalledPlugin> GetDBPlugins(string conString)
        {
            using (var session = Dmo.NewSession(conString))
            using (var dmoCon = new TransactionContext(session))
            {
                var dao = BIFactory.Create<IInstalledPluginBL>(dmoCon);
                return dao.GetAll();
            }
        }
        public string Name
        {
            get { return "DomainObject"; }
        }
        public static string ResolveSqlConnection(StartUpType startUpType)
        {
            // The Test flag is checked bitwise, so any StartUpType combination that includes Test
            // selects the test database.
            if ((startUpType & StartUpType.Test) == StartUpType.Test)
            {
                // The server comes from the WPFSQLSERVER environment variable, or "(local)" if it
                // is unset. With Wpf.SubSystem "Sales" the database is "B2-Sales-test", reached
                // with integrated Windows security.
                var server = Environment.GetEnvironmentVariable("WPFSQLSERVER") ?? "(local)";
                var dbname = "B2-" + Wpf.SubSystem + "-test";
                return new SqlConnectionString(server, dbname) { IntegratedSecurity = true }.ToString();
            }
            // Any start-up without the Test flag uses the connection string from Wpf.Settings.
            return Wpf.Settings.ConnectionString;

        }
    }

    internal sealed class InitDataForm : IInitStep
    {
        public void Execute(InitContext context)
        {
                DataFormUtil.Init(new DataFormSettings());
        }

        public string Name { get { return "DataForm"; } }
    }

    internal sealed class InitIoc : IInitStep
    {
        #region IInitStep 成员

        public void Execute(InitContext context)
        {
            // IoC configuration is read from the ioc subfolder of the resolved config folder.
            IocFactory.Init(Path.Combine(context.ConfigFolder, "ioc"));
        }

        public string Name
        {
            get
            {
                return "Ioc";
            }
        }

        #endregion
    }


    internal sealed class InitExtPropertyStore : IInitStep
    {
        #region IInitStep 成员

        public void Execute(InitContext context)
        {
            // Extended business-object properties are stored as files under the config folder's
            // BoExtProperties path.
            ExtPropertyStoreUtil.Init(new FileExtPropertyService(Path.Combine(context.ConfigFolder, "BoExtProperties")));
        }

        public string Name
        {
            get
            {
                return "ExtPropertyStore";
            }
        }

        #endregion
    }

    internal sealed class InitFolderControl : IInitStep
    {
        public void Execute(InitContext context)
        {
        }

        public string Name { get { return "FolderControl"; } }
    }


    /// <summary>
    /// 初始化PluginManager
    /// </summary>
    internal sealed class InitPluginManager : IInitStep
    {
        #region IInitStep 成员

        public void Execute(InitContext context)
        {
            // The plugin manager loads its plugin definitions from the config folder's plugins
            // subfolder.
            PluginManager.Init(Path.Combine(context.ConfigFolder, "plugins"));
        }
        public string Name { get { return "PluginManager"; } }
        #endregion
    }

    /// <summary>
    /// 初始化扩展工具栏、统计逻辑
    /// </summary>
    internal sealed class InitExtFunctions : IInitStep
    {
        #region IInitStep 成员

        public void Execute(InitContext context)
        {
            var extFile = Path.Combine(context.ConfigFolder, "ExtFunctions.xml");
            // ExtFunctions.xml is optional; when the file is absent the step does nothing and
            // start-up continues.
            if (FS.FileExists(extFile))
            {
                ExtFunctionGroups.Init(extFile);
            }
        }
        public string Name
        {
            get { return "ExtFunctions"; }
        }
        #endregion
    }

    internal sealed class InitLookupValue : IInitStep
    {
        public void Execute(InitContext context)
        {
            LookupValue.Init(new LookupValueSettings());
        }

        public string Name
        {
            get { return "LookupValue"; }
        }
    }

    internal sealed class InitNamedValue : IInitStep
    {
        #region IInitStep 成员

        public void Execute(InitContext context)
        {
            NamedValue.Init(new NamedValueSettings());
        }

        public string Name
        {
            get { return "NamedValue"; }
        }

        #endregion
    }


    internal sealed class InitMoney : IInitStep
    {
        public void Execute(InitContext context)
        {
            Money.Init(ParseMoney(context.ConfigFolder));
        }

        private static IMoneySettings ParseMoney(string configFolder)
        {
            var configFile = Path.Combine(configFolder, "Money.xml");
            try
            {
                // Only FileNotFoundException is caught: a missing Money.xml falls back to settings
                // built from an empty null dictionary, while any other failure, such as a parse
                // error, propagates and stops start-up.
                return MoneySettingsParser.Parse(FS.OpenRead(configFile, false));
            }
            catch (FileNotFoundException)
            {
                return new MoneySettings(CollectionUtil.GetNullDictionary<Type, MoneySetting>());

            }
        }
        public string Name
        {
            get { return "Money"; }
        }
    }

    internal sealed class InitUnHandledException : IInitStep
    {
        private static readonly Logger mLog = new Logger("UnHandledException");

        public void Execute(InitContext context)
        {
            // The handler is attached each time Execute runs, so running this step twice would log
            // every unhandled exception twice.
            AppDomain.CurrentDomain.UnhandledException += Domain_UnhandledException;
        }
        static void Domain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Exceptions that will end the process are logged at Fail level; the rest are logged
            // at Error level.
            if (e.IsTerminating)
            {
                mLog.Fail(e.ToString());
            }
            else
            {
                mLog.Error(e.ToString());
            }
        }
        public string Name
        {
            get { return "UnhandledException"; }
        }
    }


    internal sealed class StartTempFileUtil : IInitStep
    {
        public void Execute(InitContext context)
        {
            // Starts the background sweeper of the platform's temporary-file utility.
            Wpf.TempFileUtil.Start();
        }

        public string Name
        {
            get { return "Start TempFileUtil Sweeper"; }
        }
    }
    internal sealed class StartWarningEngine : IInitStep
    {
        public void Execute(InitContext context)
        {
            // Starts the warning engine once everything queued before this step has been
            // initialized.
            WarningEngine.Start();
        }
        public string Name { get { return "Start Warning engine"; } }
    }
}
