// Stand-in for Forks.EnterpriseServices.DFXaml2, which reads and writes objects as XAML (config files, messages).
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Forks.Utils;

namespace Forks.EnterpriseServices.DFXaml2 {

    /// <summary>
    /// An element is an object: its name the class, its namespace "clr-namespace:N;assembly=A" (or "clr-namespace:N" of
    /// an assembly given to RegisterAssemblyMap). Attributes set simple properties; an element "Class.Property" sets a
    /// property to the object it holds or fills the collection it names; other child elements (or the text) go to the
    /// [ContentProperty]. A list or dictionary element holds its items (x:Key names a dictionary's); x:Null is null and
    /// x:Array Type="p:Class" an array.
    /// </summary>
    public static class DFXamlUtil {

        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static Assembly[] mAssemblies = new Assembly[0];

        public static object Load(string xaml) {
            return Read(XElement.Parse(xaml));
        }

        public static object Load(Stream stream) {
            using (stream) return Read(XElement.Load(stream));
        }

        public static object Load(Stream stream, IResourceResolver resolver, string[] arguments) {
            return Load(stream);
        }

        public static string WriteXaml(object obj) {
            return Write(obj, null).ToString();
        }

        public static void RegisterAssemblyMap(Assembly[] assemblies) {
            mAssemblies = assemblies;
        }

        private static Type TypeOf(XName name) {
            var ns = name.NamespaceName;
            if (!ns.StartsWith("clr-namespace:")) throw new XmlException("not a clr-namespace: " + name);
            var parts = ns.Substring("clr-namespace:".Length).Split(';');
            var typeName = parts[0] + "." + XmlConvert.DecodeName(name.LocalName);
            var type = parts.Length > 1 ? Type.GetType(typeName + ", " + parts[1].Trim().Substring("assembly=".Length))
                : mAssemblies.Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
            if (type == null) throw new XmlException("unknown class " + name);
            return type;
        }

        private static XName NameOf(Type type) {
            return XName.Get(XmlConvert.EncodeLocalName(type.FullName.Substring(type.Namespace.Length + 1)),
                "clr-namespace:" + type.Namespace + ";assembly=" + type.Assembly.GetName().Name);
        }

        private static bool IsSimple(Type type) {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                   || type == typeof(Guid) || type == typeof(TimeSpan) || type == typeof(byte[]);
        }

        private static object Parse(string text, Type type) {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(byte[])) return Convert.FromBase64String(text);
            if (type == typeof(DateTime)) return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }

        private static string Text(object value) {
            if (value is byte[]) return Convert.ToBase64String((byte[])value);
            if (value is DateTime) return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
            return TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
        }

        private static object Read(XElement e) {
            if (e.Name == X + "Null") return null;
            if (e.Name == X + "Array") {
                var prefixed = e.Attribute("Type").Value.Split(':');
                var itemType = TypeOf(e.GetNamespaceOfPrefix(prefixed[0]) + prefixed[1]);
                var items = e.Elements().Select(Read).ToArray();
                var array = Array.CreateInstance(itemType, items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            var type = TypeOf(e.Name);
            if (IsSimple(type)) return Parse(e.Value, type);
            var obj = Activator.CreateInstance(type, true);
            foreach (var a in e.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None)) {
                var property = Property(type, a.Name.LocalName);
                property.SetValue(obj, Parse(a.Value, property.PropertyType), null);
            }
            var content = e.Elements().Where(c => !c.Name.LocalName.Contains('.')).ToList();
            foreach (var c in e.Elements().Where(c => c.Name.LocalName.Contains('.'))) {
                Fill(obj, Property(type, c.Name.LocalName.Substring(c.Name.LocalName.LastIndexOf('.') + 1)), c.Elements().ToList(), c.Value);
            }
            var contentProperty = (ContentPropertyAttribute)Attribute.GetCustomAttribute(type, typeof(ContentPropertyAttribute));
            if (obj is IList || obj is IDictionary) {
                Add(obj, content);
            } else if (contentProperty != null && (content.Count > 0 || (!e.HasElements && e.Value.Length > 0))) {
                Fill(obj, Property(type, contentProperty.Name), content, e.Value);
            }
            return obj;
        }

        private static PropertyInfo Property(Type type, string name) {
            var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null) throw new XmlException(type + " has no property " + name);
            return property;
        }

        private static void Fill(object obj, PropertyInfo property, System.Collections.Generic.List<XElement> items, string text) {
            var type = property.PropertyType;
            var collection = type.IsArray || IsSimple(type) ? null : property.GetValue(obj, null);
            if (IsSimple(type)) {
                property.SetValue(obj, Parse(text, type), null);
            } else if (collection is IList || collection is IDictionary || !type.IsArray && (typeof(IList).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type))) {
                if (collection == null) property.SetValue(obj, collection = Activator.CreateInstance(type), null);
                Add(collection, items);
            } else if (type.IsArray) {
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (var i = 0; i < items.Count; i++) array.SetValue(Read(items[i]), i);
                property.SetValue(obj, array, null);
            } else {
                property.SetValue(obj, Read(items.Single()), null);
            }
        }

        private static void Add(object collection, System.Collections.Generic.IEnumerable<XElement> items) {
            foreach (var item in items) {
                var dictionary = collection as IDictionary;
                if (dictionary != null) dictionary.Add(item.Attribute(X + "Key").Value, Read(item));
                else ((IList)collection).Add(Read(item));
            }
        }

        private static XElement Write(object value, object key) {
            XElement e;
            if (value == null) {
                e = new XElement(X + "Null");
            } else if (value.GetType().IsArray && !(value is byte[])) {
                var itemType = NameOf(value.GetType().GetElementType());
                e = new XElement(X + "Array", new XAttribute(XNamespace.Xmlns + "p", itemType.NamespaceName), new XAttribute("Type", "p:" + itemType.LocalName));
                foreach (var item in (Array)value) e.Add(Write(item, null));
            } else {
                var type = value.GetType();
                e = new XElement(NameOf(type));
                if (IsSimple(type)) {
                    e.Value = Text(value);
                } else {
                    foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                        if (property.GetIndexParameters().Length > 0 || !property.CanRead || property.IsDefined(typeof(NonDFXamlPropertyAttribute), true)) continue;
                        var v = property.GetValue(value, null);
                        var isCollection = (v is IList || v is IDictionary) && !(v is byte[]);
                        if (v == null || !property.CanWrite && (!isCollection || v is Array)) continue;
                        if (IsSimple(v.GetType())) {
                            e.SetAttributeValue(property.Name, Text(v));
                        } else {
                            var holder = new XElement(XName.Get(e.Name.LocalName + "." + property.Name, e.Name.NamespaceName));
                            if (isCollection) AddItems(holder, v);
                            else holder.Add(Write(v, null));
                            e.Add(holder);
                        }
                    }
                    if (value is IList || value is IDictionary) AddItems(e, value);
                }
            }
            if (key != null) e.SetAttributeValue(X + "Key", key);
            return e;
        }

        private static void AddItems(XElement e, object collection) {
            var dictionary = collection as IDictionary;
            if (dictionary != null) {
                foreach (DictionaryEntry entry in dictionary) e.Add(Write(entry.Value, Convert.ToString(entry.Key, CultureInfo.InvariantCulture)));
            } else {
                foreach (var item in (IList)collection) e.Add(Write(item, null));
            }
        }
    }

    public interface IResourceResolver { }

    /// <summary>Resolves the resources a XAML file names as files.</summary>
    public class FileResourceResolver : IResourceResolver { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NonDFXamlPropertyAttribute : Attribute { }
}
