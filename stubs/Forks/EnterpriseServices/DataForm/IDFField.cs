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

        /// <summary>The drop-list data kind of the field, or null.</summary>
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

        private IDFFields mFields;

        /// <summary>The public properties that can be read and written, but those marked NonDFProperty.</summary>
        public IDFFields Fields {
            get {
                return mFields ?? (mFields = new DFFields(mType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                    .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(NonDFPropertyAttribute), true))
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
            public void ValidateAndSet(object owner, object value) { mProperty.SetValue(owner, value, null); }
            public object ValidAndConvert(object value) { throw new NotImplementedException("DFField.ValidAndConvert comes with the issue that runs the data forms"); }
            /// <summary>By the property's formatter (DFFormatterFactory, DFBoolDisplayFormatter), else as DFDisplay shows it.</summary>
            public string ValueToDisplayString(object value) {
                var formatter = (DFFormatterFactoryAttributeBase)Attribute.GetCustomAttribute(mProperty, typeof(DFFormatterFactoryAttributeBase));
                if (formatter != null) return formatter.CreateFormatter().ToDisplay(value);
                var texts = (DFBoolDisplayFormatterAttribute)Attribute.GetCustomAttribute(mProperty, typeof(DFBoolDisplayFormatterAttribute));
                if (texts != null && value is bool) return (bool)value ? texts.TrueText : texts.FalseText;
                return DFDisplay.ToDisplay(value);
            }
            /// <summary>The property's DFPrompt, else its logic name.</summary>
            public string Prompt {
                get {
                    var prompt = (DFPromptAttribute)Attribute.GetCustomAttribute(mProperty, typeof(DFPromptAttribute));
                    return prompt != null ? prompt.Prompt : LogicNameAttribute.GetLogicName(mProperty);
                }
            }
            public string DataKind { get { throw new NotImplementedException("DFField.DataKind comes with the issue that runs the data forms"); } }
            public bool EnableNullInputUI { get { throw new NotImplementedException("DFField.EnableNullInputUI comes with the issue that runs the data forms"); } }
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

        /// <summary>The extended (user-defined) fields of a class.</summary>
        public static IEnumerable<IDFField> GetExtFields(this IDFInfo info) {
            throw new NotImplementedException("GetExtFields comes with the issue that runs the data forms");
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

        public static string ProcessResString(this string s) {
            throw new NotImplementedException("DataFormUtil.ProcessResString comes with the issue that runs the data forms");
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
