/*
 * Resolves bill report template paths under the config folder, preferring an edited .chg copy and,
 * for a domain, a domain-specific file, and returns each path relative to its root folder.
 */
using System;
using System.IO;
using Forks.Utils;
using Forks.Utils.IO;
using FendaVan.WebPluginFramework;
using static FendaVan.WebPluginFramework.Wpf;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 打印工具类
    /// </summary>
    public static class PrintUtil
    {
        /// <summary>
        /// 获取Bill报表模板文件路径
        /// </summary>
        /// <param name="pluginName">插件名称</param>
        /// <param name="filename">文件名称</param>
        /// <returns></returns>
        public static string GetTemplateFile(string pluginName, string filename)
        {
            Forks.Utils.PCheck.Assert(filename.EndsWith(".xml"));
            var sysFile = Path.Combine(Settings.ConfigFolder, "BillReports/" + pluginName + "/" + filename);
            // The .chg sibling of the .xml file wins when present. The result drops ConfigFolder
            // and one separator, e.g. ConfigFolder C:\cfg with plugin P and a.xml found as .chg
            // gives BillReports/P/a.chg. When neither file exists the result is an empty string.
            var changedFile = Path.ChangeExtension(sysFile, "chg");
            string file = string.Empty;
            if (FS.FileExists(changedFile))
            {
                file = changedFile;
            }
            else if (FS.FileExists(sysFile))
            {
                file = sysFile;
            }
            else
            {
                return string.Empty;
            }

            return file.Substring(Settings.ConfigFolder.Length + 1);
        }

        /// <summary>
        /// 获取Domain报表模板文件
        /// </summary>
        /// <param name="pluginName">插件名称</param>
        /// <param name="filename">文件名称</param>
        /// <param name="domainID">域ID</param>
        /// <returns></returns>
        public static string GetDomainTemplateFile(string pluginName, string filename, long domainID)
        {
            var root = DomainUtil.GetDomainRootConfigFolder(domainID);
            var domainPath = Path.Combine(root, "BillReports/" + pluginName + "/" + filename);
            // A domain file is returned relative to the domain root and is not checked for a .chg
            // copy; otherwise the shared lookup is used.
            if (FS.FileExists(domainPath))
            {
                return domainPath.Substring(root.Length + 1);
            }
            return GetTemplateFile(pluginName, filename);
        }
    }
}
