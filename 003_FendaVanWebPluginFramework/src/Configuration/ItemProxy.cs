using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices;
using Forks.Utils.Configuration;

namespace FendaVan.WebPluginFramework.Configuration 
{
    /// <summary>
    /// 配置对象代理
    /// </summary>
    [BOExport]
    public class ItemProxy
    {
        /// <summary>
        /// 配置名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 逻辑名称
        /// </summary>
        public string LogicName { get; set; }

        /// <summary>
        /// 配置数据类型
        /// </summary>
        public ItemDataType DataType { get; set; }

        /// <summary>
        /// 配置的值
        /// </summary>
        public object Value { get; set; }
    }
}
