// Stand-in for Forks.EnterpriseServices.LogicNameAttribute (the display name of a type or member) and the export markers.
using System;
using System.Reflection;

namespace Forks.EnterpriseServices {

    [AttributeUsage(AttributeTargets.All)]
    public sealed class LogicNameAttribute : Attribute {

        public LogicNameAttribute(string name) {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The logic name of <paramref name="type"/>, or its name when it has none.</summary>
        public static string GetLogicName(Type type) {
            var attribute = (LogicNameAttribute)GetCustomAttribute(type, typeof(LogicNameAttribute));
            return attribute != null ? attribute.Name : type.Name;
        }

        /// <summary>The logic name of <paramref name="member"/>, or its name when it has none.</summary>
        public static string GetLogicName(MemberInfo member) {
            var attribute = (LogicNameAttribute)GetCustomAttribute(member, typeof(LogicNameAttribute));
            return attribute != null ? attribute.Name : member.Name;
        }
    }

    /// <summary>Marks a class whose objects the BO export hands out.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BOExportAttribute : Attribute { }

    /// <summary>Exports a BL method class over messaging, under its command path.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BLExportAttribute : Attribute { }
}
