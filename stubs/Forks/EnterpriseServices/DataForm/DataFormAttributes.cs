// Stand-in for the Forks data-form attributes (Forks.EnterpriseServices.DataForm).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.DataForm {
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public sealed class DFClassAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NonDFPropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class DFPromptAttribute : Attribute {
        public DFPromptAttribute(string prompt) { Prompt = prompt; }
        public string Prompt { get; private set; }
    }

    /// <summary>Makes the formatter that shows a field's value.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public abstract class DFFormatterFactoryAttributeBase : Attribute {
        protected abstract IDFDisplayFormater Create();
    }

    public abstract class DFFormatterFactoryAttribute : DFFormatterFactoryAttributeBase { }

    /// <summary>Shows a bool as one of two texts.</summary>
    public sealed class DFBoolDisplayFormatterAttribute : DFFormatterFactoryAttributeBase, IDFDisplayFormater {
        readonly string mTrueText, mFalseText;
        public DFBoolDisplayFormatterAttribute(string trueText, string falseText) { mTrueText = trueText; mFalseText = falseText; }
        protected override IDFDisplayFormater Create() { return this; }
        public string ToDisplay(object fieldValue) { return fieldValue == null ? null : (bool)fieldValue ? mTrueText : mFalseText; }
    }

    public interface IDFDisplayFormater {
        string ToDisplay(object fieldValue);
    }
}
