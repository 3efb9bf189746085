/*
 * Describes a custom attribute as a type, constructor arguments and named property values, and
 * turns it into a CustomAttributeBuilder for Reflection.Emit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;
using System.Reflection;

namespace Quasalia.Dbo
{
    public class Property
    {
        public Property()
        {
        }

        public Property(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class CustomAttribute : IDboAttribute
    {
        public Type Type { get; set; }
        private readonly IList<object> mParameters = new List<object>();
        public IList<object> Parameters { get { return mParameters; } }
        private readonly IList<Property> mProperties = new List<Property>();
        public IList<Property> Properties { get { return mProperties; } }

        public CustomAttributeBuilder Create()
        {
            // The constructor is chosen from the runtime types of the arguments, and each named
            // property is looked up by name on Type.
            ConstructorInfo con = Type.GetConstructor(Parameters.Select(x => x.GetType()).ToArray());
            return new CustomAttributeBuilder(
                con,
                Parameters.ToArray(),
                Properties.Select(x => Type.GetProperty(x.Name)).ToArray(),
                Properties.Select(x => x.Value).ToArray());

        }

        internal void SmartAdd(string propName, object value)
        {
            // Null values are skipped, so unset nullable settings are left out of the attribute; a
            // Nullable<T> that has a value is boxed as a plain T.
            if (value != null)
            {
                Properties.Add(new Property(propName, value));
            }
        }
    }
}
