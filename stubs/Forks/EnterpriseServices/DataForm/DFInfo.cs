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
        /// <summary>The text of a resource id, null when there is none.</summary>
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
}
