/*
 * Carries the texts for true, false and null, emitted onto a generated property as a
 * DFBoolDisplayFormatterAttribute through its three-string constructor.
 */
namespace Quasalia.Dbo
{
	using Forks.Utils;
	using Forks.EnterpriseServices.DataForm;
	using System.Reflection.Emit;

	public class DFBoolDisplayFormatter : IDboAttribute
	{
		string mTrueText;
		public string TrueText
		{
			get { return mTrueText; }
			set { mTrueText = value; }
		}

		string mFalseText;
		public string FalseText
		{
			get { return mFalseText; }
			set { mFalseText = value; }
		}

		string mNullText;
		public string NullText
		{
			get { return mNullText; }
			set { mNullText = value; }
		}

		public CustomAttributeBuilder Create()
		{
			var ctor = ReflectionUtil.EGetConstructor<string, string, string>(typeof(DFBoolDisplayFormatterAttribute));
			// A null NullText is passed as an empty string; TrueText and FalseText go through
			// unchanged, in constructor order.
			return new CustomAttributeBuilder(ctor, (object[])new[] { this.TrueText, this.FalseText, this.NullText ?? string.Empty});
		}
	}
}
