// Stand-in for Forks.EnterpriseServices.DFXaml2, the XAML-like object (de)serialiser of config files and messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices.DFXaml2 {
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NonDFXamlPropertyAttribute : Attribute { }
}
