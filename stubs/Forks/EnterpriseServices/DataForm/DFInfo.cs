// Stand-in for the Forks data-form descriptions of classes and fields (Forks.EnterpriseServices.DataForm).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.DataForm {
    public interface IDFLiveInfo { }

    public interface IDFValidatorContext {
        string FieldPrompt { get; }
    }

    public interface IDataFormSettings {
        /// <summary>The text of a resource, or null.</summary>
        string ResolveResource(string resID);
    }

    /// <summary>Converts user input to a field's type.</summary>
    public class DefaultConvertor {

        public static readonly DefaultConvertor TrimEnabled = new DefaultConvertor();

        public object Convert(object input, Forks.Utils.TypeDescs.ITypeDesc type, IDFValidatorContext context) {
            throw new NotImplementedException("DefaultConvertor comes with the issue that runs the data forms");
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class DFExtPropertyAttribute : Attribute {
        public DFExtPropertyAttribute(string name, object value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public string Key { get { return Name; } }
        public object Value { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DFFormatStringDisplayFormatterAttribute : Attribute {
        public DFFormatStringDisplayFormatterAttribute(string format) { Format = format; }
        public string Format { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DFLookupTypeIDAttribute : Attribute {
        public DFLookupTypeIDAttribute(ushort typeID) { TypeID = typeID; }
        public ushort TypeID { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DFDataKindAttribute : Attribute {
        public DFDataKindAttribute(string dataKind) { DataKind = dataKind; }
        public string DataKind { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DFRangeValidatorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DFRegexValidatorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DFNotEmptyAttribute : Attribute { }

    /// <summary>The prompt of a field, set on the class (for an inherited property).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DFCPromptAttribute : Attribute {
        public DFCPromptAttribute(string prompt) { Prompt = prompt; }
        public string Prompt { get; private set; }
        public string Property { get; set; }
    }

    /// <summary>The choice-box data kind of a field, set on the class (for an inherited property).</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DFCDataKindAttribute : Attribute {
        public DFCDataKindAttribute(string dataKind) { DataKind = dataKind; }
        public string DataKind { get; private set; }
        public string Property { get; set; }
    }

    /// <summary>The value an empty input stands for.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DFRemapNullConverterAttribute : Attribute {
        public DFRemapNullConverterAttribute(object nullValue) { NullValue = nullValue; }
        public object NullValue { get; private set; }
    }

    /// <summary>Shows a DmoTypeID as the logic name of its type.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DmoTypeIDFormatAttribute : DFFormatterFactoryAttributeBase, IDFDisplayFormater {
        protected override IDFDisplayFormater Create() { return this; }

        public string ToDisplay(object fieldValue) {
            Type type;
            if (fieldValue == null) return string.Empty;
            short id = Convert.ToInt16(fieldValue);
            return Forks.EnterpriseServices.DomainObjects2.DmoTypeIDAttribute.TryResolveID(id, out type) ? LogicNameAttribute.GetLogicName(type) : id.ToString();
        }
    }
}
