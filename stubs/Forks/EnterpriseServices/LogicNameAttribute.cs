// Stand-in for Forks.EnterpriseServices.LogicNameAttribute, the display name of a type or member.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Forks.EnterpriseServices {
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LogicNameAttribute : Attribute {
        public LogicNameAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }
}

namespace Forks.EnterpriseServices {
    /// <summary>Marks a class whose objects the BO export hands out.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BOExportAttribute : Attribute { }

    /// <summary>Exports a BL method class over messaging, under its command path.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BLExportAttribute : Attribute { }
}
