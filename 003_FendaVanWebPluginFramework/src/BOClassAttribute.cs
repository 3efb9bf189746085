using System;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// Marks a class whose objects are stored in a table of their own; subclasses inherit the mark,
    /// and Exclude = true takes a class out again.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class BOClassAttribute : Attribute
    {
        public bool Exclude { get; set; }

        public static bool IsBo(Type type)
        {
            var attribute = (BOClassAttribute)GetCustomAttribute(type, typeof(BOClassAttribute), true);
            return attribute != null && !attribute.Exclude;
        }
    }
}
