/*
 * Tracks downloadable client programs by name and answers version and update-URL requests for
 * them. Register fills three name-keyed dictionaries with the built-in download location, version
 * and optional required features, while a nested service keeps an uploaded replacement file and
 * its version under the config folder. GetVersion and GetClientUpdateUrl first run CheckFeatures,
 * then prefer the uploaded copy only when its version is higher than the registered one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.JsonRpc;
using Forks.Utils;
using FendaVan.WebControls2;
using Forks.Utils.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace FendaVan.WebPluginFramework.Rpcs
{
    /// <summary>
    /// 客户端中心
    /// </summary>
    [Rpc(RpcFlags.Anonymous)]
    public static class ClientCenter
    {

        /// <summary>
        /// The service has no fields, so every call re-reads the files on disk.
        /// </summary>
        private static IExternalClientDownloadService mExternalClientDownloadService = new ExternalClientDownloadService();

        /// <summary>
        /// 获得所有系统拥有的Client名称
        /// </summary>
        /// <returns></returns>
        [Rpc(RpcFlags.Anonymous)]
        public static IList<string> GetAllClientNames()
        {
            // Returns a copied array, so later registrations do not change a list already handed
            // out.
            return mDownloadPathsDic.Keys.ToArray();
        }

        /// <summary>
        /// 上传一个HTTP文件作为Client的更新文件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="version"></param>
        /// <param name="file"></param>
        public static void UploadExternalClient(string name, long version, HttpPostedFile file)
        {
            mExternalClientDownloadService.UploadExternalClient(name, version, file);
        }

        /// <summary>
        /// 清除Client对应的外部更新文件
        /// </summary>
        public static void ClearExternalClient(string name)
        {
            mExternalClientDownloadService.ClearExternalClient(name);
        }

        /// <summary>
        /// Item1 is the assembly holding an embedded resource, or null when Item2 is already a
        /// download address.
        /// </summary>
        private static Dictionary<string, Tuple<System.Reflection.Assembly, string>>
            mDownloadPathsDic = new Dictionary<string, Tuple<Assembly, string>>();

        private static Dictionary<string, long> mVersionsDic = new Dictionary<string, long>();
        private static Dictionary<string, IList<string>> mFeaturesDic = new Dictionary<string, IList<string>>();
        /// <summary>
        /// 注册客户端名称与下载资源的路径。
        /// 推荐用于单一设置文件对象下的下载，无需将文件路径和版本相关信息暴露给客户端
        /// ！注意！
        /// 如果指定了程序集，则假设该文件是该程序集内的嵌入式资源。
        /// 如果没有指定程序集，则资源路径直接作为下载地址返回。
        /// </summary>
        /// <param name="clientName">客户端名称</param>
        /// <param name="assembly">如果客户端为嵌入式，则需要传递系统资源的Assembly，否则为null</param>
        /// <param name="resourceFullPath">资源的完整路径，如果需要注册的客户端为嵌入式，
        /// 则为嵌入式资源的名称；否则是客户端的下载地址</param>
        /// <param name="version">客户端当前版本</param>
        /// <param name="features">敏感功能列表，如果指定了功能列表，
        /// 则每次检查版本更新时都会要求这些功能已被授权。</param>
        public static void Register(string clientName, Assembly assembly, string resourceFullPath, long version,
            IList<string> features = null)
        {
            // Registering the same name twice throws ArgumentException from this first Add.
            mDownloadPathsDic.Add(clientName, new Tuple<Assembly, string>(assembly, resourceFullPath));
            mVersionsDic.Add(clientName, version);
            if (features != null)
            {
                mFeaturesDic.Add(clientName, features);
            }
        }

        /// <summary>
        /// 获得客户端当前版本号
        /// </summary>
        /// <param name="clientName">客户端名称</param>
        /// <returns>当前客户端版本号</returns>
        [Rpc(RpcFlags.ReadOnly)]
        public static long GetVersion(string clientName)
        {
            CheckFeatures(clientName);
            // The result is the higher of the registered and uploaded versions, e.g. registered 5
            // and uploaded 7 gives 7; with no usable upload it is the registered value.
            long ret = mVersionsDic[clientName];
            var external = mExternalClientDownloadService.GetExternalDownload(clientName);
            if (external != null)
                return Math.Max(external.Item2, ret);
            else
                return ret;
        }

        private static void CheckFeatures(string clientName)
        {
            // Fails for unknown names before any dictionary lookup, and for clients with a feature
            // list when FeatureUtil.FeaturesEnabled returns false for it; clients registered
            // without features pass.
            if (!mVersionsDic.ContainsKey(clientName))
                throw new Exception(String.Format("没有名称为{0}的客户端版本", clientName));
            if (!mFeaturesDic.ContainsKey(clientName))
                return;
            var features = mFeaturesDic[clientName];
            if (!FeatureUtil.FeaturesEnabled(features))
                throw new Exception(string.Format("客户端{0}没有得到授权", clientName));
        }

        /// <summary>
        /// 获得客户端的升级路径
        /// </summary>
        /// <param name="clientName"></param>
        /// <returns>如果无需升级则返回一个空字符串，否则返回一个可下载的URL</returns>
        [Rpc(RpcFlags.ReadOnly)]
        public static string GetClientUpdateUrl(string clientName, long clientVersion)
        {
            CheckFeatures(clientName);

            long serverVersion = mVersionsDic[clientName];
            var external = mExternalClientDownloadService.GetExternalDownload(clientName);
            // An upload counts only if strictly newer than the registered version: with registered
            // 5 and upload 7, a client at 7 gets an empty string and any other gets the upload
            // URL, while an upload at 4 or 5 is ignored.
            if (external != null && external.Item2 > serverVersion)
            {
                if (external.Item2 == clientVersion)
                    return string.Empty;
                return external.Item1;
            }
            else
            {

                // Any difference counts, so a client reporting a higher version than the server is
                // also sent the download URL.
                if (serverVersion == clientVersion)
                    return string.Empty;
                var pair = mDownloadPathsDic[clientName];
                if (pair.Item1 == null)
                {
                    string url = pair.Item2;
                    return url;
                }
                else
                {
                    string url = TSWebResource.GetUrl(pair.Item2, pair.Item1);
                    return Regex.Replace(url, ".*TSWebResource.aspx", "TSWebResource.aspx");
                }
            }
        }

        #region External client

        class ExternalClientDownloadService : IExternalClientDownloadService
        {
            /// <summary>
            /// Creates the root and the client's subfolder as needed, so even read calls create
            /// directories. The full path must lie under the root plus a separator: names like
            /// ..\other resolve outside and throw ArgumentException, and so does an empty name,
            /// since it resolves to the root itself.
            /// </summary>
            private string GetFolder(string clientName)
            {
                var root = Path.Combine(Wpf.Settings.ConfigFolder, "ExternalClientDownloads");
                if (!FS.DirectoryExists(root))
                    FS.CreateDirectory(root);
                string folder = Path.Combine(root, clientName);
                var rootFull = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                    + Path.DirectorySeparatorChar;
                if (!Path.GetFullPath(folder).StartsWith(rootFull, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException(string.Format("无效的客户端名称{0}", clientName));
                if (!FS.DirectoryExists(folder))
                    FS.CreateDirectory(folder);
                return folder;
            }

            public Tuple<string, long> GetExternalDownload(string name)
            {
                string folder = GetFolder(name);
                string configPath = Path.Combine(folder, "config.txt");

                // Null means no usable upload: config.txt is missing, its Version is absent or 0,
                // its FileName is empty, or the named file is gone.
                if (!FS.FileExists(configPath))
                    return null;

                var nut = NutFile.Parse(FS.OpenReader(configPath), "");
                long version = nut.AsInt64("Version", 0);
                if (version == 0)
                    return null;

                string fileName = nut.AsString("FileName", "");
                if (string.IsNullOrEmpty(fileName))
                    return null;

                if (!FS.FileExists(Path.Combine(folder, fileName)))
                    return null;

                string url;
                // The URL is built from fixed segments and the client name, not from the
                // configured folder path.
                url = "Config/ExternalClientDownloads/" + name + "/" + fileName;

                return new Tuple<string, long>(url, version);
            }


            public void UploadExternalClient(string name, long version, HttpPostedFile file)
            {
                string folder = GetFolder(name);

                // Only the last part of the posted file name is kept, dropping any client-side
                // directory, and an existing file of that name is overwritten.
                var fileInfo = new FileInfo(file.FileName);
                string fileName = fileInfo.Name;
                string filePath = Path.Combine(folder, fileName);
                file.SaveAs(filePath);

                // config.txt is rewritten from scratch with the new file name and version; a
                // version of 0 written here is later read as no upload.
                var nutFile = new NutFile(null);
                nutFile.SetValue("FileName", fileName);
                nutFile.SetValue("Version", version);

                string iniPath = Path.Combine(folder, "config.txt");

                using (var fs = File.Create(iniPath))
                using (var writer = new StreamWriter(fs))
                    nutFile.Write(writer);
            }

            public void ClearExternalClient(string clientName)
            {
                string folder = GetFolder(clientName);
                string configPath = Path.Combine(folder, "config.txt");
                // Only config.txt is removed; the uploaded file stays on disk but is no longer
                // reported, since GetExternalDownload returns null without the config.
                if (FS.FileExists(configPath))
                    FS.DeleteFile(configPath);
            }
        }

        #endregion
    }
}
