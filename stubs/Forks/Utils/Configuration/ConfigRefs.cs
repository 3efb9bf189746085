// Stand-in for the Forks configuration items and their typed references (Forks.Utils.Configuration).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.Utils.Configuration {
    [Flags]
    public enum ItemDataType { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ConfigurationEnabledAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ConfigurationItemAttribute : Attribute {
        public Type EnumType { get; set; }
    }

    public class ConfigurationItem { }

    public class BoolConfigRef { }
    public class IntConfigRef { }
    public class DecimalConfigRef { }
    public class StringConfigRef { }
    public class DateTimeConfigRef { }
    public class BoolListConfigRef { }
    public class IntListConfigRef { }
    public class DecimalListConfigRef { }
    public class StringListConfigRef { }
    public class DateTimeListConfigRef { }
    public class BoolHashtableConfigRef { }
    public class IntHashtableConfigRef { }
    public class DecimalHashtableConfigRef { }
    public class StringHashtableConfigRef { }
    public class DateTimeHashtableConfigRef { }
}
