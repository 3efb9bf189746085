/*
 * Turns a key and value pair into a DFExtPropertyAttribute built with its (string, object)
 * constructor, for attaching to a generated property.
 */
using System.Reflection.Emit;

namespace Quasalia.Dbo
{
	using Forks.Utils;
	using Forks.EnterpriseServices.DataForm;

	sealed class DFExtProperty : IDboAttribute
	{
		string mKey;
		public string Key
		{
			get { return mKey; }
			set { mKey = value; }
		}

		object mValue;
		public object Value
		{
			get { return mValue; }
			set { mValue = value; }
		}

		public CustomAttributeBuilder Create()
		{
			var ctor = ReflectionUtil.EGetConstructor<string, object>(typeof(DFExtPropertyAttribute));
			// Value travels as an attribute constructor argument, so it must be a type
			// CustomAttributeBuilder accepts.
			return new CustomAttributeBuilder(ctor, new object[] { Key, Value });
		}
	}
}
