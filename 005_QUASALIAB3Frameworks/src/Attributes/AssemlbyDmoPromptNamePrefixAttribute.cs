/*
 * Assembly-level attribute holding a text prefix, which B3DmoTypeIDFormaterAttribute puts in front
 * of the display name of each dmo type declared in that assembly.
 */
using System;

namespace QUASALIA.B3Frameworks.Attributes
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class AssemlbyDmoPromptNamePrefixAttribute:Attribute
	{
		private string mPrefix;

		public string Prefix
		{
			get { return mPrefix; }
		}

		public AssemlbyDmoPromptNamePrefixAttribute(string prefix)
		{
			mPrefix = prefix;
		}
	}
}
