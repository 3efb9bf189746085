/*
 * Checks business-object types in the plugin DLLs: each one-to-many collection property must name
 * a sort property, and that name must be a field of the detail type's DmoInfo. Check does nothing
 * unless a plugin named "B3System" is loaded. When one is, it walks the concrete types that carry
 * BOClassAttribute, then their public properties, then the first OneToManyAttribute on each
 * property.
 */
using System;
using System.Text;
using System.Linq;
using System.Reflection;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils.TypeDescs;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework.CodeChecker
{
    public class OneToManySortChecker : ICodeChecker
    {
        public string Name
        {
            get
            {
                return "一对多排序";
            }
        }

        /// <summary>
        /// Read when the instance is built, from the plugins loaded at that moment.
        /// </summary>
        private bool IsB3 = PluginManager.Current.Plugins.Any(item => item.Name == "B3System");

        /// <summary>
        /// 属性一对多的集合必须添加排序的属性
        /// 排序的属性必须在从表上存在
        /// </summary>
        public void Check(StringBuilder error, StringBuilder warning)
        {
            if (!IsB3) {
                return;
            }

            foreach (var assembly in PluginManager.Current.GetAssembliesByType(AssemblyFileTypes.DLL)) {
                foreach (var type in assembly.GetTypes()) {
                    if(type.IsAbstract) {
                        continue;
                    }
                    // An inherited BOClassAttribute counts, so subclasses of a business-object
                    // base class are checked too.
                    if (!type.GetCustomAttributes(typeof(BOClassAttribute),true).Any()) {
                        continue;
                    }
                    this.CheckSingleType(type, error, warning);
                }
            }
        }

        private void CheckSingleType(Type type, StringBuilder error, StringBuilder warning)
        {
            var properties = type.GetProperties();
            foreach (var property in properties) {
                // Only attributes declared directly on the property are read, and only the first
                // one is checked.
                var oneToManyAttributes = property.GetCustomAttributes(typeof(OneToManyAttribute), false);
                if(oneToManyAttributes.Length == 0) {
                    continue;
                }
                this.CheckProperty(type, property, oneToManyAttributes[0] as OneToManyAttribute, error, warning);
            }
        }

        private void CheckProperty(Type type, PropertyInfo property, OneToManyAttribute oneToManyAttribute, StringBuilder error, StringBuilder warning)
        {
            // A named sort property is only checked for existence, and a missing field is reported
            // as an error whatever IsB3 is.
            if (!string.IsNullOrEmpty(oneToManyAttribute.SortProperty)) {
                this.CheckSortPropertyExisted(type, property, oneToManyAttribute, error, warning);
                return;
            }

            //只有B3的排序异常才抛出错误，避免其他项目中因此报警而使得发布失败
            var output = IsB3 ? error : warning;
            // For a type Ns.Order with a collection Details, the line reads
            // "Ns.Order上的一对多集合Details没有添加排序字段".
            output.AppendLine(string.Format("{0}上的一对多集合{1}没有添加排序字段", type.FullName, property.Name));
        }

        private void CheckSortPropertyExisted(Type type, PropertyInfo property, OneToManyAttribute oneToManyAttribute,
            StringBuilder error, StringBuilder warning)
        {
            var sortProperty = oneToManyAttribute.SortProperty;
            var dmoType = oneToManyAttribute.DetailDmoType;
            // The sort name is looked up among the detail DMO's fields exactly as it is written in
            // the attribute.
            if (!DmoInfo.Get(dmoType).Fields.Contains(sortProperty)) {
                error.AppendLine(string.Format("{0}上的一对多集合{1}上定义的排序字段{2}不存在", type.FullName,
                    property.Name, sortProperty));
            }
        }
    }
}
