/*
 * Registry of connected systems. SystemCollection is the configured list; SystemManager validates
 * it, indexes the systems by case-insensitive name, and appends a built-in "MainSystem" entry with
 * the "(local)" end point. UpdateEndPoints must then be called with the main web root to push
 * every end point into the message switch. Ping checks that a system answers by echoing a sequence
 * number through its remote Echo method.
 */
using System;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.Messaging;
using FendaVan.WebPluginFramework;
using Forks.Utils;
using System.Collections.Generic;
using Forks.Utils.Collections;
using FendaVan.WebPluginFramework.Messaging;

namespace Quasalia.MainSystem
{
    public class System
    {
        public string Name { get; set; }
        private string mDisplayName;
        public string DisplayName
        {
            // With no display name set, Name is shown; assigning null restores that fallback.
            get { return mDisplayName ?? Name; }
            set { mDisplayName = value; }
        }
        public string EndPointUrl { get; set; }
        public string WebRoot { get; set; }
    }

    [ContentProperty("Items")]
    public class SystemCollection
    {
        /// <summary>
        /// The getter returns one fixed list created with the object, so entries are added to it
        /// rather than the list being replaced.
        /// </summary>
        public IList<System> Items
        {
            get
            {
                return mItems;
            }
        }
        private readonly IList<System> mItems = new List<System>();
    }

    class SystemManager : IEnumerable<System>
    {
        private readonly IDictionary<string, System> mSystems;

        public SystemManager(SystemCollection systems)
        {
            mSystems = new Dictionary<string, System>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> endPoints = new HashSet<string>();

            foreach (var item in systems.Items)
            {
                // Checks run in this order: web root shape, reserved name, default end point, then
                // end point uniqueness. A duplicate name makes Dictionary.Add throw
                // ArgumentException.
                ValidNotRoot(item);
                if (item.Name == "MainSystem")
                {
                    throw new WpfException("不能在~/config/systems.xml中配置MainSystem");
                }
                if (item.EndPointUrl == null)
                {
                    // A system with no EndPointUrl gets MessagingHandler.aspx under its WebRoot.
                    item.EndPointUrl = UrlPath.Combine(item.WebRoot, "MessagingHandler.aspx");
                }
                CheckEndPoint(endPoints, item);
                mSystems.Add(item.Name, item);
            }

            System main = new System()
            {
                DisplayName = "主数据",
                EndPointUrl = "(local)",
                Name = "MainSystem",
            };
            // Added last, so if a configured system already uses "(local)", this check throws.
            CheckEndPoint(endPoints, main);
            mSystems.Add("MainSystem", main);
        }

        private static void CheckEndPoint(ICollection<string> endPoints, System item)
        {
            if (endPoints.Contains(item.EndPointUrl))
            {
                throw new WpfException("'{0}'的EndPointUrl('{1}')重复", item.Name, item.EndPointUrl);
            }
            endPoints.Add(item.EndPointUrl);
        }

        public void UpdateEndPoints(string webroot)
        {
            var sw = Wpf.MessageSwitch;
            // The main system's WebRoot is only set here. Every system, the main one included, is
            // then registered before the switch's own alias is set to "MainSystem".
            mSystems["MainSystem"].WebRoot = webroot;

            foreach (var item in mSystems.Values)
            {
                sw.UpdateEndPoint(item.Name, EndPointUrlParser.Create(item.EndPointUrl));
            }
            sw.SetSelfAlias("MainSystem");
        }

        private static void ValidNotRoot(System sys)
        {
            if (sys.WebRoot == null)
            {
                return;
            }
            if (sys.Name == "MainSystem")
            {
                return;
            }
            int counter = 0;
            string webroot = sys.WebRoot;
            if (!webroot.StartsWith("http://", global::System.StringComparison.OrdinalIgnoreCase))
            {
                throw new WpfException("子系统({0} / {1})只支持http连接({2})", sys.DisplayName, sys.Name, sys.WebRoot);
            }
            for (int i = 0; i < webroot.Length; ++i)
            {
                if (webroot[i] == '/')
                {
                    counter++;
                }
            }
            if (webroot[webroot.Length - 1] != '/')
            {
                counter++;
            }
            if (counter <= 3)
            {
                throw new WpfException("子系统({0} / {1})不能安装在网站根路径上({2})", sys.DisplayName, sys.Name, sys.WebRoot);
            }
        }

        public bool Ping(string sysName, out string reason)
        {
            DomainSpace space = new DomainSpace();
            // Interlocked gives each call a distinct number even across threads. The counter is
            // static, so all managers share it.
            int seqid = global::System.Threading.Interlocked.Increment(ref mPingCounter);
            space["seqid"] = seqid;

            try
            {
                RemoteBL.Call(string.Concat("/", sysName, "/System/Echo"), space);
                // The echo must return the same number. A mismatch, a non-int or missing value, or
                // any remote failure is reported through reason instead of thrown.
                if ((int)space["seqid"] != seqid)
                {
                    reason = "seqid mismatch";
                    return false;
                }
                reason = null;
                return true;
            }
            catch (WpfRemoteException ex)
            {
                reason = ex.RemoteErrorMessage;
                return false;
            }
            catch (global::System.Exception ex)
            {
                reason = ex.Message;
                return false;
            }
        }

        private static int mPingCounter = 0;

        public bool Exist(string sysName)
        {
            return mSystems.ContainsKey(sysName);
        }

        public System Get(string sysName)
        {
            try
            {
                // An unknown name becomes a WpfException that points to the config file; the
                // lookup ignores case.
                return mSystems[sysName];
            }
            catch (KeyNotFoundException ex)
            {
                throw new WpfException("系统'" + sysName + "'不存在，请检查~/config/systems.xml文件", ex);
            }
        }
        #region IEnumerable<System> 成员

        public IEnumerator<System> GetEnumerator()
        {
            return mSystems.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
