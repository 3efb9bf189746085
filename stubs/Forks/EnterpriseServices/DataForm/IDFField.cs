// Stand-in for the Forks data form's field and class descriptions (Forks.EnterpriseServices.DataForm).
using System;
using System.Collections.Generic;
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

        public IDFFields Fields {
            get { throw new NotImplementedException("DFInfo.Fields comes with the issue that runs the data forms"); }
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
