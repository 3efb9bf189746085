/*
 * Metadata attribute that stores a group name under the catalog "ConfigurationItemGroup". The name
 * is kept in Name, and the explicit IMetadata.Value always returns null.
 */
using Forks.Utils.Configuration;
using Forks.Utils;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// 配置对象分组名称属性(仿IUpdateSchema接口)
    /// </summary>
    public class ConfigurationItemGroupAttribute : MetadataAttributeBase, Forks.Utils.IMetadata
    {
        /// <summary>
        /// Catalog key returned through IMetadata.Catalog to identify group metadata.
        /// </summary>
        internal const string CATALOG = "ConfigurationItemGroup";

        /// <summary>
        /// 构造函数，反射动态调用时需要从元数据默认构造函数调用
        /// </summary>
        public ConfigurationItemGroupAttribute(string groupName)
        {
            // The group name is readable only from Name.
            this.Name = groupName;
        }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        #region IMetadata接口实现

        string Forks.Utils.IMetadata.Catalog { get { return CATALOG; } }

        /// <summary>
        /// Always null; the group name is not carried in Value.
        /// </summary>
        object Forks.Utils.IMetadata.Value { get { return null; } }

        #endregion
    }
}
