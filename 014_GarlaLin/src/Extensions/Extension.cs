/*
 * Reflection helpers that give template fields a caption and a formatted value. Both caption
 * methods look up the named property on the given type and fall back to the field name itself, so
 * a missing property still yields a caption. EGetValue instead throws when the property is
 * missing. Render calls the info-field overload with the model type and the column methods with
 * the collection element type.
 */
using GarlaLin.Attributes;
using GarlaLin.Blocks;
using System;
using System.Linq;
using System.Reflection;

namespace GarlaLin.Extensions
{
    public static class Extension
    {
        /// <summary>
        /// Caption order: the template's QuasaliaPrintName, then the first
        /// QuasaliaPrintNameAttribute with a non-blank name, then the field name.
        /// </summary>
        public static string EGetQuasaliaPrintName(this QuasaliaInfoField quasaliaInfoField, Type type)
        {
            if (!String.IsNullOrWhiteSpace(quasaliaInfoField.QuasaliaPrintName))
            {
                return quasaliaInfoField.QuasaliaPrintName;
            }
            else
            {
                PropertyInfo propInfo = type.GetProperty(quasaliaInfoField.QuasaliaFieldName);
                if (propInfo != null)
                {
                    // Only attributes declared on the property itself are read. With no
                    // AttributeUsage given, the attribute cannot be repeated, so the list holds at
                    // most one entry, and a blank name falls through to the field name.
                    var max = propInfo.GetCustomAttributes(typeof(QuasaliaPrintNameAttribute), false).Cast<QuasaliaPrintNameAttribute>().ToList();
                    if (max.Count > 0)
                    {
                        var name = max[0].Name;
                        if (!String.IsNullOrWhiteSpace(name))
                        {
                            return name;
                        }
                    }
                }

                return quasaliaInfoField.QuasaliaFieldName;
            }
        }

        /// <summary>
        /// Same order, with QuasaliaHeaderText first; type is the collection element type.
        /// </summary>
        public static string EGetQuasaliaPrintName(this QuasaliaColumn quasaliaColumn, Type type)
        {
            if (!String.IsNullOrWhiteSpace(quasaliaColumn.QuasaliaHeaderText))
            {
                return quasaliaColumn.QuasaliaHeaderText;
            }
            else
            {
                // Here the type is the collection element type, so the header caption comes from
                // an attribute on the element's property.
                PropertyInfo propInfo = type.GetProperty(quasaliaColumn.QuasaliaFieldName);
                if (propInfo != null)
                {
                    var max = propInfo.GetCustomAttributes(typeof(QuasaliaPrintNameAttribute), false).Cast<QuasaliaPrintNameAttribute>().ToList();
                    if (max.Count > 0)
                    {
                        var name = max[0].Name;
                        if (!String.IsNullOrWhiteSpace(name))
                        {
                            return name;
                        }
                    }
                }

                return quasaliaColumn.QuasaliaFieldName;
            }
        }

        public static string EGetValue(this QuasaliaColumn quasaliaColumn, Type type, object o)
        {
            PropertyInfo propInfo = type.GetProperty(quasaliaColumn.QuasaliaFieldName);
            if (propInfo != null)
            {
                // The o argument is the collection item, and a null property value formats as an
                // empty string.
                var value = propInfo.GetValue(o, null);
                string format = "{0}";
                if (!string.IsNullOrEmpty(quasaliaColumn.Format))
                {
                    format = "{0:{format}}".Replace("{format}", quasaliaColumn.Format);
                }
                return string.Format(format, value);
            }
            throw new Exception("不存在属性:" + quasaliaColumn.QuasaliaFieldName);
        }
    }
}
