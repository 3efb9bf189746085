using System;
using System.IO;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.Utils;
using Forks.Utils.IO;
using Forks.Utils.Logging;
using FendaVan.WebPluginFramework.BL;
using FendaVan.WebPluginFramework.License;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// windows独立应用平台
    /// </summary>
	public class WindowsPlatform : IPlatform
	{
        public TempFileUtil CreateTempFileUtil(string viewStateFolder)
        {
            return new TempFileUtil(viewStateFolder);
        }

        public string ConnectionString
        {
            get { return string.Empty; }
        }

        public ILogHandler CreateLogHanlder(string configFolder, StartUpType startUpType)
        {
            // Test start-up logs only to the event log.
            if ((startUpType & StartUpType.Test) == StartUpType.Test)
            {
                return new EventLogLogHandler("Wpf");
            }

            // Handler count is 2, but three handlers are added below.
            var hanlder = new CompositeLogHandler(2);

            // 500M一个文件，共10个文件
            if ((startUpType & StartUpType.Console) == 0)
                hanlder.Add(new FileLogHandler(GetLogFile(configFolder), (10 * 1024 * 1024 * 50), 10));
            else
                // 内置web server前台运行，日志不分割
                hanlder.Add(new FileLogHandler(GetLogFile(configFolder), long.MaxValue, int.MaxValue));
			hanlder.Add(new ConsoleLogHandler());
			hanlder.Add(new EventLogLogHandler("Wpf"));
			return hanlder;
		}

        protected virtual string GetLogFile(string configFolder)
        {
            return Path.Combine(configFolder, "wpf.log");
        }

        /// <summary>
        /// Touching Web.config updates its timestamp, which makes ASP.NET recycle the application once the requests under
        /// way have answered. Mono's recycles at once, so the touch waits a second for the request that asked for it
        /// (whose page says why) to answer.
        /// </summary>
        public void Restart(string webFolder)
        {
            var file = Path.Combine(webFolder, "Web.config");
            if (!File.Exists(file)) throw new FileNotFoundException("没有" + file, file);
            System.Threading.Tasks.Task.Delay(1000).ContinueWith(t => FileUtil.Touch(file));
        }

        public string ChangeConfigFolder(string configFolder)
        {
            return configFolder;
        }

        public virtual string Name
        {
            get { return "WindowsPlatform"; }
        }

        public virtual LicenseInfo GetLicenseInfo()
        {
            var ds = new DomainSpace();
            ds["name"] = Wpf.SubSystem;
            // The licence call runs as the internal user, whatever the current caller.
            using (new ImpersonateInternalUser())
            {
                RemoteBL.Call("/MainSystem/Main/License/Get", ds);
            }
            return ds.As<LicenseInfo>("result");
        }
	}

    /// <summary>
    /// 专为云环境定制的许可验证
    /// </summary>
	public class CloudWindowsPlatform : WindowsPlatform
	{
        public override LicenseInfo GetLicenseInfo()
        {
            CheckEnvironment();

            return base.GetLicenseInfo();
        }

        void CheckEnvironment()
        {
        }
	}

    public class B3BelmeRexPlatform : WindowsPlatform
    {
        public override string Name
        {
            get { return "B3远航云平台"; }
        }

        public override LicenseInfo GetLicenseInfo()
        {
            CheckEnvironment();

            return base.GetLicenseInfo();
        }

        /// <summary>
        /// Refuses to return a licence unless the B3HR_BelmeRex plugin is loaded.
        /// </summary>
        void CheckEnvironment()
        {
            if (!PluginManager.Current.Plugins.Any(p => p.Name == "B3HR_BelmeRex"))
                throw new Exception("当前客户不是远航");
        }
    }

    public class CloudServicePlatform : WindowsPlatform
    {
        public override string Name
        {
            get { return "云服务平台"; }
        }

        public override LicenseInfo GetLicenseInfo()
        {
            CheckEnvironment();

            return base.GetLicenseInfo();
        }

        void CheckEnvironment()
        {
        }
    }
}
