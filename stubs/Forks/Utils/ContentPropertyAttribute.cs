// Stand-in for Forks.Utils.ContentPropertyAttribute, which names the property that holds a DFXaml element's content.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils {
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }
}
