/*
 * Class-level attribute, inherited by derived classes, that stores a field name given as a string
 * and returns it unchanged through Field.
 */
using System;

namespace QUASALIA.B3Frameworks.Attributes
{
	[AttributeUsage(AttributeTargets.Class,AllowMultiple=false,Inherited=true)]
	public class BillTimeFieldAttribute : Attribute
	{
		private string mField;

		public string Field
		{
			get { return mField; }
		}

		public BillTimeFieldAttribute(string field)
		{
			mField = field;
		}
	}
}
