/*
 * Describes one registrable configuration file: its original path, which ConfigFileCenter uses as
 * the registry key, whether it may have a per-domain copy, whether saving is disabled, and the
 * text encoding used to read and write it. EnableGlobalEdit combines the two domain flags to
 * decide whether the global copy is editable.
 */
using System.Text;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices;
using Forks.Utils;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.Configs
{
    [DFClass]
    public class ConfigFile
    {
        public ConfigFile(string originalPath, bool isDomainConfigFile,string description="")
        {
            OriginalPath = originalPath;
            Description = description;
            IsDomainConfigFile = isDomainConfigFile;
        }

        /// <summary>
        /// 路径
        /// </summary>
        [LogicName("路径")]
        public string OriginalPath { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        [LogicName("简介")]
        public string Description { get; set; }

        /// <summary>
        /// 是否是域级配置文件
        /// </summary>
        public bool IsDomainConfigFile { get; set; }

        /// <summary>
        /// 是否禁止保存
        /// </summary>
        public bool SaveDisabled { get; set; }

        /// <summary>
        /// 域配置文件默认不使用全局相同文件，通过这个属性可以设置全局也使用同名文件
        /// </summary>
        public bool DomainConfigfileGlobalDisabled{get;set;}

        /// <summary>
        /// Defaults to UTF-8; ConfigFileCenter uses this value for each read and write of the file.
        /// </summary>
        private Encoding mEncoding = Encoding.UTF8;
        /// <summary>
        /// 文件编码
        /// 2016-03-17由于xml类型文件，编码在文件头上进行了描述，尽量使用xml文件
        /// 除非某些文件不是xml文件
        /// </summary>
        public Encoding Encoding
        {
            get { return mEncoding; }
            set { mEncoding = value; }
        }

        /// <summary>
        /// 是否启用全局编辑
        /// </summary>
        /// <returns>
        /// 如果 <c>true</c> 启用，否则 <c>false</c>.
        /// </returns>
        public bool EnableGlobalEdit()
        {
            // True for any non-domain file. For a domain file it is true only while
            // DomainConfigfileGlobalDisabled is false; for example, IsDomainConfigFile true with
            // DomainConfigfileGlobalDisabled true gives false.
            return !IsDomainConfigFile || !DomainConfigfileGlobalDisabled;
        }

    }
}
