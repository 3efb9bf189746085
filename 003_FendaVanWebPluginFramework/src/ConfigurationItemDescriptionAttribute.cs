/*
 * Metadata attribute that stores a description string under the catalog
 * "ConfigurationItemDescription". The constructor argument is kept in Name, and the explicit
 * IMetadata.Value always returns null.
 */
using Forks.Utils.Configuration;
using Forks.Utils;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// 配置对象描述属性(仿IUpdateSchema接口)
    /// </summary>
    public class ConfigurationItemDescriptionAttribute : MetadataAttributeBase, Forks.Utils.IMetadata
    {
        /// <summary>
        /// Catalog key returned through IMetadata.Catalog to identify description metadata.
        /// </summary>
        internal const string CATALOG = "ConfigurationItemDescription";

        /// <summary>
        /// 构造函数，反射动态调用时需要从元数据默认构造函数调用
        /// </summary>
        public ConfigurationItemDescriptionAttribute(string description)
        {
            // Stores the text in Name, the only member that exposes it.
            this.Name = description;
        }

        /// <summary>
        /// 配置描述
        /// </summary>
        /// <remarks>
        /// 注: 当IMetadata不是DependencyMember对象或继承NamedMetadataAttribute元数据属性时，此属性在应用查询时没有意义。
        /// 但是，此属性总是返回正确的值，因为NamedMetadataAttribute派生对象已经覆盖此属性的get和set过程。
        /// </remarks>
        public string Name
        {
            get;
            set;
        }

        #region IMetadata接口实现

        string Forks.Utils.IMetadata.Catalog { get { return CATALOG; } }

        /// <summary>
        /// Always null, so the description is not available through Value.
        /// </summary>
        object Forks.Utils.IMetadata.Value { get { return null; } }

        #endregion
    }
}
