/*
 * Class-level attribute, not inherited, that stores one field name and exposes it through a
 * read-only Field.
 */
using System;

namespace QUASALIA.B3Frameworks.Attributes
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class SortFieldAttribute : Attribute
	{
	    public string Field { get; private set; }
		public SortFieldAttribute(string field)
		{
			Field = field;
		}
	}
}
