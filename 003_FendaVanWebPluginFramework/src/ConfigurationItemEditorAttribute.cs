/*
 * Metadata attribute that records an editor type under the catalog "ConfigurationItemEditor".
 * Unlike its sibling attributes, it returns that Type from Value, and its Name is the catalog
 * constant.
 */
using System;
using Forks.Utils.Configuration;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// 配置对象编辑器属性(反射调用时需要动态获取到IConfigurationItemEditor接口)
    /// </summary>
    public class ConfigurationItemEditorAttribute : Forks.Utils.MetadataAttributeBase, Forks.Utils.IMetadata
    {
        #region 构造函数

        internal const string CATALOG = "ConfigurationItemEditor";

        /// <summary>
        /// Holds the Type given to the constructor; it is exposed only through Value.
        /// </summary>
        private System.Type mEditorTpe;

        /// <summary>
        /// 构造一个对象编辑器属性
        /// </summary>
        public ConfigurationItemEditorAttribute(Type editorType)
        {
            this.mEditorTpe = editorType;
        }

        #endregion

        #region IMetadata 接口实现

        public string Catalog { get { return CATALOG; } }
        /// <summary>
        /// Name returns the same constant as Catalog, not a caller-supplied string.
        /// </summary>
        public string Name { get { return CATALOG; } }

        /// <summary>
        /// 编辑器类型
        /// </summary>
        public object Value
        {
            // Returns the stored Type as an object, so callers must cast it back to Type.
            get { return this.mEditorTpe; }
        }

        #endregion
    }
}
