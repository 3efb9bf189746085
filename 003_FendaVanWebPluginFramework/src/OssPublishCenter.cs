/*
 * Keeps a process-wide registry of applications, keyed by name, each with optional versions and a
 * publish address.
 */
using System.Collections.Generic;

namespace FendaVan.WebPluginFramework
{
    public class OssPublishCenter
    {
        internal static Dictionary<string, AppInfo> mDic = new Dictionary<string, AppInfo>();
        public class AppInfo
        {
            public string Name;
            public string[] Versions;
            private string publishUrl;

            public AppInfo(string name, string[] versions = null, string publishUrl = "")
            {
                this.Name = name;
                this.Versions = versions;

                // A null or empty publishUrl falls back to a default address built from the
                // application name.
                if (string.IsNullOrEmpty(publishUrl))
                {
                    this.PublishUrl = string.Format("http://publish.example/publish/{0}/publish.json"
                        , Name);
                }
                else
                {
                    this.PublishUrl = publishUrl;
                }
            }

            public string PublishUrl
            {
                get { return publishUrl; }
                set { publishUrl = value; }
            }
        }

        public static void RegisterApp(AppInfo appInfo)
        {
            // Dictionary.Add throws on a null name or on a name already registered, so each
            // application can be registered only once.
            mDic.Add(appInfo.Name, appInfo);
        }
    }
}
