// Stand-in for the Forks data form's field and class descriptions (Forks.EnterpriseServices.DataForm).
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.Utils.TypeDescs;

namespace Forks.EnterpriseServices.DataForm {

    public interface IDFFieldCore : Forks.Utils.INamedItem {
        ITypeDesc FieldType { get; }

        /// <summary>Checks a value from the UI and converts it to the field's type.</summary>
        object ValidAndConvert(object value);

        string ValueToDisplayString(object value);
    }

    /// <summary>A field of a data-form class: its prompt, type, value access, parsing and display.</summary>
    public interface IDFField : IDFFieldCore {
        string Prompt { get; }

        /// <summary>The drop-list data kind of the field, or empty.</summary>
        string DataKind { get; }

        bool EnableNullInputUI { get; }

        IDictionary<string, object> ExtProperties { get; }

        IDFInfo DFInfo { get; }

        object GetValue(object owner);

        void ValidateAndSet(object owner, object value);

        string ToDisplayString(object owner);
    }

    public interface IDFFields : Forks.Utils.Collections.IStringKeyedCollection<IDFField> {
    }

    /// <summary>The fields of a data-form class.</summary>
    public interface IDFInfo {
        Forks.Utils.Collections.IStringKeyedCollection<IDFField> Fields { get; }

        string LogicName { get; }
    }

    /// <summary>The data-form description of a class: its logic name (LogicNameAttribute) and its fields.</summary>
    [Serializable]
    public class DFInfo : IDFInfo {

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, DFInfo> mInfos = new System.Collections.Concurrent.ConcurrentDictionary<Type, DFInfo>();
        private readonly Type mType;

        private DFInfo(Type type) {
            mType = type;
        }

        public static DFInfo Get(Type type) {
            return mInfos.GetOrAdd(type, t => new DFInfo(t));
        }

        /// <summary>Made again from the type after the description comes back from a page's view state.</summary>
        [NonSerialized]
        private IDFFields mFields;

        /// <summary>The public properties that can be read (those that cannot be written too: a grid shows them), but those marked NonDFProperty.</summary>
        public IDFFields Fields {
            get {
                return mFields ?? (mFields = new DFFields(mType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(NonDFPropertyAttribute), true))
                    .Select(p => (IDFField)new DFField(this, p)).ToList()));
            }
        }

        private sealed class DFFields : Forks.Utils.Collections.StringKeyedCollection<IDFField>, IDFFields {
            public DFFields(IList<IDFField> fields) : base(fields) { }
        }

        private sealed class DFField : IDFField {
            private readonly System.Reflection.PropertyInfo mProperty;

            public DFField(DFInfo info, System.Reflection.PropertyInfo property) {
                DFInfo = info;
                mProperty = property;
            }

            public string Name { get { return mProperty.Name; } }
            public ITypeDesc FieldType { get { return TypeDesc.Get(mProperty.PropertyType); } }
            public IDFInfo DFInfo { get; private set; }
            public object GetValue(object owner) { return mProperty.GetValue(owner, null); }
            public void ValidateAndSet(object owner, object value) { mProperty.SetValue(owner, ValidAndConvert(value), null); }
            /// <summary>The value as the property's type (a UI's text parsed; empty is null), or the parse's error.</summary>
            public object ValidAndConvert(object value) { return Forks.Utils.Converter.ChangeType(value, FieldType); }
            /// <summary>
            /// The value as the field shows it: empty for null, through the field's formatter attribute if it has one, a date
            /// as yyyy-M-d (with its time when it has one), a number as it is.
            /// </summary>
            public string ValueToDisplayString(object value) {
                if (value == null) return string.Empty;
                var formatter = Attribute<DFFormatterFactoryAttributeBase>();
                if (formatter != null) return formatter.GetFormater().ToDisplay(value);
                var format = Attribute<DFFormatStringDisplayFormatterAttribute>();
                if (format != null) return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:" + format.Format + "}", value);
                var boolTexts = Attribute<DFBoolDisplayFormatterAttribute>();
                if (value is bool) return boolTexts != null ? ((bool)value ? boolTexts.TrueText : boolTexts.FalseText) : ((bool)value ? "是" : "否");
                if (value is DateTime) {
                    var date = (DateTime)value;
                    return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-M-d" : "yyyy-M-d H:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                }
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }

            /// <summary>The field's prompt: the class's DFCPrompt for it, else its own DFPrompt, else its logic name.</summary>
            public string Prompt {
                get {
                    var prompt = ((DFInfo)DFInfo).DFClass.GetCustomAttributes(typeof(DFCPromptAttribute), true).Cast<DFCPromptAttribute>().FirstOrDefault(a => a.Property == Name);
                    var own = Attribute<DFPromptAttribute>();
                    return prompt != null ? prompt.Prompt : own != null ? own.Prompt : LogicNameAttribute.GetLogicName(mProperty);
                }
            }

            /// <summary>The choice-box data kind of the field: its DFDataKind, else the class's DFCDataKind for it, else empty.</summary>
            public string DataKind {
                get {
                    var kind = Attribute<DFDataKindAttribute>();
                    if (kind != null) return kind.DataKind;
                    var classKind = ((DFInfo)DFInfo).DFClass.GetCustomAttributes(typeof(DFCDataKindAttribute), true).Cast<DFCDataKindAttribute>().FirstOrDefault(a => a.Property == Name);
                    return classKind != null ? classKind.DataKind : string.Empty;
                }
            }

            /// <summary>An input may be left empty when the field can hold null.</summary>
            public bool EnableNullInputUI {
                get { return !mProperty.PropertyType.IsValueType || Nullable.GetUnderlyingType(mProperty.PropertyType) != null; }
            }

            T Attribute<T>() where T : Attribute {
                return (T)System.Attribute.GetCustomAttribute(mProperty, typeof(T), true);
            }
            /// <summary>The field's extended properties, from its DFExtProperty attributes.</summary>
            public IDictionary<string, object> ExtProperties {
                get { return mProperty.GetCustomAttributes(typeof(DFExtPropertyAttribute), true).Cast<DFExtPropertyAttribute>().ToDictionary(a => a.Name, a => a.Value); }
            }
            public string ToDisplayString(object owner) { return ValueToDisplayString(GetValue(owner)); }
        }

        Forks.Utils.Collections.IStringKeyedCollection<IDFField> IDFInfo.Fields {
            get { return Fields; }
        }

        public string LogicName {
            get { return LogicNameAttribute.GetLogicName(mType); }
        }

        public Type DFClass {
            get { return mType; }
        }
    }

    public static class Extension {

        /// <summary>The extended (user-defined) fields of a class, which the extended property store defines: none while it is empty.</summary>
        public static IEnumerable<IDFField> GetExtFields(this IDFInfo info) {
            ExtPropertyStore.ExtPropertyStoreUtil.CheckEmpty();
            return new IDFField[0];
        }
    }

    /// <summary>An object with extension objects, one per extension type.</summary>
    public interface IDmoExtEnabled {
        Dictionary<Type, IExtDmo> ExtObjs { get; }
    }

    /// <summary>An extension object, stored under the ID of the object it extends.</summary>
    public interface IExtDmo {
        long ID { get; set; }
    }

    /// <summary>Gives the page of a named value.</summary>
    public interface IUrlGetter {
        string GetUrl(Forks.Utils.INamedValue value);
    }

    public static class DataFormUtil {

        internal static IDataFormSettings Settings;

        public static void Init(IDataFormSettings settings) {
            Settings = settings;
        }

        /// <summary>
        /// Each resource reference $(ID) in the text becomes the resource's text, as the settings resolve it (003: the
        /// config file dfres, lines "ID|text"); one that they do not know stays as written.
        /// </summary>
        public static string ProcessResString(this string s) {
            if (string.IsNullOrEmpty(s) || Settings == null || s.IndexOf("$(", StringComparison.Ordinal) < 0) return s;
            return System.Text.RegularExpressions.Regex.Replace(s, @"\$\(([^()]+)\)", m => Settings.ResolveResource(m.Groups[1].Value) ?? m.Value);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DFClassAttribute : Attribute {
    }

    /// <summary>The texts a boolean field shows for true and false.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DFBoolDisplayFormatterAttribute : Attribute {

        public DFBoolDisplayFormatterAttribute(string trueText, string falseText) {
            TrueText = trueText;
            FalseText = falseText;
        }

        public string TrueText { get; }

        public string FalseText { get; }
    }
}
