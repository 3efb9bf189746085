/*
 * Serves an authenticated RPC that tells a client which published version of a registered
 * application it should download. Each call fetches the app's publish manifest as UTF-8 JSON from
 * its PublishUrl. It checks the manifest's name against the app name, then matches the manifest's
 * versions against the app's local version list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Forks.EnterpriseServices.JsonRpc;
using System.Net;
using System.Web.Script.Serialization;

namespace FendaVan.WebPluginFramework.Rpcs {
    [Rpc(RpcFlags.None)]
    public static class OssPublishRpc {

        /// <summary>
        /// Shape of the downloaded manifest; versions maps each version string to the value handed
        /// back as the tuple's second item.
        /// </summary>
        private class _OssPublish {
            public string name;
            public string version;
            public string download;
            public Dictionary<string, string> versions;
        }

        [Rpc(RpcFlags.RequireAuth)]
        public static Tuple<string, string> GetDownloadUrl(string appName, string currentVersion) {

            OssPublishCenter.AppInfo app;
            if (!OssPublishCenter.mDic.TryGetValue(appName, out app)) {
                throw new Exception(string.Format("系统中未注册名称为{0}的应用", appName));
            }

            var versions = app.Versions;
            var data = new WebClient().DownloadData(app.PublishUrl);
            var txt = Encoding.UTF8.GetString(data);
            var _pub = (new JavaScriptSerializer()).Deserialize<_OssPublish>(txt);
            if (_pub.name != appName) {
                throw new Exception(string.Format("发布的名称{0}与当前应用名称{1}不一致", _pub.name, appName));
            }
            var remoteVersions = _pub.versions;
            string version;
            // With no local list the last remote entry is taken; otherwise the last local version
            // the manifest also contains, e.g. local [1.0, 1.1, 2.0] against remote {1.0, 1.1}
            // gives 1.1.
            if (versions == null) {
                version = remoteVersions.Last().Key;
            } else {
                version = versions.Where(item => remoteVersions.ContainsKey(item)).LastOrDefault();
            }
            if (string.IsNullOrEmpty(version)) {
                throw new Exception("当前服务端没有可以用的版本");
            }
            // Null means no change: in the example above, a currentVersion of 1.1 already matches
            // the chosen version.
            if (version == currentVersion) {
                return null;
            }
            return Tuple.Create(version, _pub.versions[version]);
        }
    }
}
