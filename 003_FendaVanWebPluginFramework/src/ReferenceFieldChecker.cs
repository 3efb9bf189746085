/*
 * Scans every non-abstract BOClass type in the plugin assemblies and writes the rules its
 * reference fields break into error or warning text. IsB3, fixed when the checker is constructed,
 * decides whether view references and non-nullable field types count as errors.
 */
using Forks.EnterpriseServices.DomainObjects2;
using System;
using System.Linq;
using System.Text;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework
{
    public class ReferenceFieldChecker : ICodeChecker
    {
        /// <summary>
        /// True when no loaded plugin is named "Frameworks"; evaluated once per instance at
        /// construction.
        /// </summary>
        bool IsB3 = !PluginManager.Current.Plugins.Any(item => item.Name == "Frameworks");


        public string Name
        {
            get
            {
                return "引用字段检测";
            }
        }
        public void Check(StringBuilder error, StringBuilder warning)
        {
            foreach (var item in PluginManager.Current.GetAssembliesByType(AssemblyFileTypes.Assemblies))
            {
                foreach (var type in item.GetTypes())
                {
                    //忽略掉抽象基类
                    if (type.IsAbstract)
                        continue;
                    // Inherited attributes count, so a subclass of a BOClass type is checked too.
                    if (!type.GetCustomAttributes(typeof(BOClassAttribute), true).Any())
                        continue;
                    CheckSingleType(type, error, warning);
                }
            }
        }

        private void CheckSingleType(Type t, StringBuilder error, StringBuilder warning)
        {
            DmoInfo info = DmoInfo.Get(t);
            // Holds reference fields only; the list is both the set to check and the lookup for
            // join keys below.
            var refFields = info.Fields.Where(item => (item.Kind == DmoFieldKind.Reference)).ToList();
            foreach (var field in refFields)
            {
                //引用字段不能作为join条件
                foreach (var join in field.GetJoinAttrs())
                {
                    var selfKey = join.LeftProp;
                    // For example, if field A joins on LeftProp "B" and B is itself a reference
                    // field of t, this reports an error whatever IsB3 is.
                    if (refFields.Any(item => item.Name == selfKey))
                    {
                        error.AppendLine(string.Format("对象{0}的引用字段{1}使用了引用字段{2}作为Join条件", t.AssemblyQualifiedName, field.Name, selfKey));
                    }
                }
            }
            // References to view-mapped classes are errors when IsB3 and warnings otherwise.
            StringBuilder seh = IsB3 ? error : warning;
            //引用字段不能关联视图类型
            foreach (IDmoFieldInfo field in refFields)
            {
                var refFieldAttr = (field.FieldMapAttr as ReferenceToAttribute);
                if (refFieldAttr != null)
                {
                    if (refFieldAttr.RefDmoClass.GetAttributes<MapToViewAttribute>().Count() > 0)
                    {
                        seh.AppendLine(string.Format("对象{0}上的引用字段{1}使用了视图对象{2}", t.AssemblyQualifiedName, field.Name, refFieldAttr.RefDmoClass.FullName));
                    }
                }
            }
            // Only when IsB3: a reference field whose type disallows null and that has no
            // NullValue is reported, always to error, since seh is error here.
            if (IsB3)
            {
                foreach (var field in refFields)
                {
                    if (!field.FieldType.AllowNull)
                    {
                        if (field.NullValue == null)
                        {
                            seh.AppendLine(string.Format("对象{0}上的引用字段{1}类型为{2}不能填充空值,引用字段类型必须可为空", t.AssemblyQualifiedName, field.Name, field.FieldType));
                        }
                    }
                }
            }
        }
    }
}
