/*
 * Keeps a static registry of ConfigFile entries keyed by OriginalPath and resolves each entry to a
 * physical file across three layers. The layers are a per-domain copy under the current domain's
 * config folder, a global changed copy with a .chg extension beside the default, and the global
 * default under Settings.ConfigFolder. A file must be registered before it can be looked up or
 * saved. Reads take the first existing layer in that priority order, and saves write to the domain
 * copy or the .chg copy but not to the default. RestoreGlobalDefault and RemoveDomainConfig delete
 * the .chg or domain copy, so the next read falls back one layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static FendaVan.WebPluginFramework.Wpf;
using System.IO;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.Configs
{
    /// <summary>
    /// 配置文件中心
    /// </summary>
    public class ConfigFileCenter
    {
        /// <summary>
        /// Maps OriginalPath to its ConfigFile; callers pass that path string as the key to every
        /// other method here.
        /// </summary>
        private static Dictionary<string, ConfigFile> mDic = new Dictionary<string, ConfigFile>();

        /// <summary>
        /// 得到全局配置文件
        /// </summary>
        /// <returns></returns>
        public static List<ConfigFile> GetGlobalConfigFiles()
        {
            // Lists each file whose global copy is editable, sorted by path, so domain files also
            // appear unless their global use is disabled.
            return mDic.Values.Where(item => item.EnableGlobalEdit()).OrderBy(item => item.OriginalPath).ToList();
        }
        /// <summary>
        /// 得到域配置文件
        /// </summary>
        /// <returns></returns>
        public static List<ConfigFile> GetDomainConfigFiles()
        {
            return mDic.Values.Where(item => item.IsDomainConfigFile).OrderBy(item => item.OriginalPath).ToList();
        }

        /// <summary>
        /// 注册配置文件
        /// 备注：配置文件默认路径配置在3T框架文件夹Config下
        /// 如果是域配置文件，配置在板块ConfigData下
        /// </summary>
        /// <param name="file">系统默认配置文件</param>
        public static void Register(ConfigFile file)
        {
            // Dictionary.Add throws if the same OriginalPath is registered twice, so each path can
            // be registered only once.
            mDic.Add(file.OriginalPath, file);
        }

        /// <summary>
        /// 确保名称为{name}的文件存在
        /// 查找顺序依次为域配置文件——全局变更文件——全局默认文件
        /// </summary>
        /// <param name="ignoreDomainConfigFile">是否忽略域下配置文件</param>
        /// <param name="originalPath">文件的原生地址，一般指向3T.WebPluginFramwork/Config下的配置文件</param>
        public static string GetExistedConfigFilePath(string originalPath,bool ignoreDomainConfigFile=false)
        {
            if (!mDic.ContainsKey(originalPath))
            {
                throw new Exception(string.Format("系统中没有注册名称为{0}的配置文件", originalPath));
            }
            var file = mDic[originalPath];
            //配置成功的域配置文件拥有更高的优先级
            if (!ignoreDomainConfigFile && file.IsDomainConfigFile)
            {
                string domainFilePath = GetDomainConfigFilePath(file.OriginalPath);
                if (File.Exists(domainFilePath))
                {
                    return domainFilePath;
                }
            }

            // 全局配置文件与当前优先出现
            if (!file.IsDomainConfigFile || !file.DomainConfigfileGlobalDisabled)
            {
                // Skipped entirely when a domain file disables global use, so such a file with no
                // domain copy falls through to the exception.
                string globalChangePath = GetGlobalChangedFilePath(file.OriginalPath);
                // For example, for a.xml, <ConfigFolder>/a.chg is returned ahead of
                // <ConfigFolder>/a.xml whenever both exist.
                if (File.Exists(globalChangePath))
                {
                    return globalChangePath;
                }
                string globalDefaultPath = GetGlobalDefaultFilePath(file.OriginalPath);
                if (File.Exists(globalDefaultPath))
                {
                    return globalDefaultPath;
                }
            }
            // Reached when no candidate layer exists, including when ignoreDomainConfigFile is
            // true for a domain file whose global use is disabled.
            throw new Exception(string.Format("名称为{0}的配置文件{1}不存在", originalPath,file.OriginalPath));            
        }

        /// <summary>
        /// 得到域级变更配置文件
        /// 域配置文件为域Config文件夹+文件名
        /// </summary>
        /// <param name="originalPath">文件名称</param>
        private static string GetDomainConfigFilePath(string originalPath)
        {
            return Path.Combine(DomainUtil.GetCurrentDomainConfigFolder(), originalPath);
        }

        /// <summary>
        /// 得到全局变更配置文件
        /// 全局变更文件为3T框架Config文件夹下同名的chg扩展名文件
        /// </summary>
        /// <param name="originalPath">文件名称</param>
        /// <returns></returns>
        private static string GetGlobalChangedFilePath(string originalPath)
        {
            // Path.ChangeExtension replaces the last extension, or appends one if there is none,
            // so a.xml maps to a.chg in the same folder.
            return Path.ChangeExtension(GetGlobalDefaultFilePath(originalPath), "chg");
        }
        /// <summary>
        /// 得到全局默认配置文件
        /// 全局配置文件文件为3T框架Config文件夹+文件名 
        /// </summary>
        /// <param name="originalPath">文件名称</param>
        /// <returns>文件路径</returns>
        private static string GetGlobalDefaultFilePath(string originalPath)
        {
            return Path.Combine(Settings.ConfigFolder, originalPath);
        }

        /// <summary>
        /// 得到存在的配置文件的内容
        /// </summary>
        public static string GetExistedConfigFileContent(string originalPath,bool ignoreDomainConfig= false)
        {
            string existedFile = GetExistedConfigFilePath(originalPath, ignoreDomainConfig);
            var configFile = mDic[originalPath];
            return File.ReadAllText(existedFile, configFile.Encoding);
        }

        /// <summary>
        /// 保存配置文件
        /// </summary>
        public static void SaveConfigFile(string originalPath, string content, bool ignoreDomainConfig = false)
        {
            if (!mDic.ContainsKey(originalPath))
            {
                throw new Exception(string.Format("系统中没有注册名称为{0}的配置文件", originalPath));
            }
            var configFile = mDic[originalPath];
            // Domain files are saved to the domain copy unless ignoreDomainConfig is set; all
            // other saves go to the .chg copy, which leaves the global default file unchanged.
            var toWritePath = (configFile.IsDomainConfigFile && !ignoreDomainConfig)? GetDomainConfigFilePath(configFile.OriginalPath):
                GetGlobalChangedFilePath(configFile.OriginalPath);
            var directoryInfo = new FileInfo(toWritePath).Directory;
            // The folder is created first because File.WriteAllText does not create missing
            // directories.
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }           
            File.WriteAllText(toWritePath, content,configFile.Encoding);
        }

        /// <summary>
        /// 得到配置文件默认的内容
        /// </summary>
        public static string GettConfigFileDefaulContent(string originalPath)
        {
            // Reads the global default directly, ignoring any .chg or domain copy. An unregistered
            // path throws KeyNotFoundException from the indexer rather than the registry's own
            // message.
            string fullPath = GetGlobalDefaultFilePath(originalPath);
            var configFile = mDic[originalPath];
            return File.ReadAllText(fullPath,configFile.Encoding);
        }

        /// <summary>
        /// 恢复全局缺省配置文件
        /// </summary>
        public static void RestoreGlobalDefault(string originalPath)
        {
            // Deleting the .chg copy makes the next lookup fall back to the default; a missing
            // .chg is ignored, and registration is not checked.
            string fileChanged = GetGlobalChangedFilePath(originalPath);
            if (File.Exists(fileChanged))
            {
                File.Delete(fileChanged);
            }
        }

        /// <summary>
        /// 移除板块配置文件
        /// </summary>
        /// <param name="originalPath">文件原始路径</param>
        public static void RemoveDomainConfig(string originalPath)
        {
            string filePath = GetDomainConfigFilePath(originalPath);
            // Unlike RestoreGlobalDefault, this method throws when the domain copy is missing
            // instead of ignoring it.
            if (!File.Exists(filePath))
            {
                throw new Exception(string.Format("当前板块没有{0}的配置文件", originalPath));
            }            
            File.Delete(filePath);
        }
    
    }
}
