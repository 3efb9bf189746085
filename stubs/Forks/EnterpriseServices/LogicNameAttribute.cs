// Stand-in for Forks.EnterpriseServices.LogicNameAttribute, the display name of a type or member.
using System;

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
    }
}
