// Stand-in for the Forks data-form attributes (Forks.EnterpriseServices.DataForm).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.DataForm {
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

        internal IDFDisplayFormater GetFormater() { return Create(); }
    }

    public abstract class DFFormatterFactoryAttribute : DFFormatterFactoryAttributeBase { }

    public interface IDFDisplayFormater {
        string ToDisplay(object fieldValue);
    }
}
