/*
 * Describes validation rules for generated properties and turns each into its DataForm validator
 * attribute. Shared settings live in the abstract bases: ErrorMessage for all, NotAllowNull only
 * for validators deriving from DFNullableValidatorBase. Each Create fills a CustomAttribute helper
 * with the attribute type, constructor arguments in order, and named properties through SmartAdd,
 * then builds the CustomAttributeBuilder from it.
 */
namespace Quasalia.Dbo
{
	using System;
	using Forks.EnterpriseServices.DataForm;
	using Forks.Utils;

	public abstract class DFValidatorBase
	{
		string mErrorMessage;
		public string ErrorMessage
		{
			get { return mErrorMessage; }
			set { mErrorMessage = value; }
		}
	}

	public abstract class DFNullableValidatorBase : DFValidatorBase
	{
		bool mNotAllowNull;
		public bool NotAllowNull
		{
			get { return mNotAllowNull; }
			set { mNotAllowNull = value; }
		}
	}

	public class DFRangeValidator : DFNullableValidatorBase, IDboAttribute
	{
		double mMin;
		public double Min
		{
			get { return mMin; }
			set { mMin = value; }
		}

		double mMax;
		public double Max
		{
			get { return mMax; }
			set { mMax = value; }
		}

		public System.Reflection.Emit.CustomAttributeBuilder Create()
		{
			var result = new CustomAttribute();
			result.Type = typeof(DFRangeValidatorAttribute);
			// Min then Max are passed positionally as doubles, matching the attribute constructor
			// order.
			result.Parameters.Add(Min);
			result.Parameters.Add(Max);

			result.SmartAdd("ErrorMessage", ErrorMessage);
			result.SmartAdd("NotAllowNull", NotAllowNull);
			return result.Create();			
		}
	}

	public class DFRegexValidator : DFNullableValidatorBase, IDboAttribute
	{
		string mPattern;
		public string Pattern
		{
			get { return mPattern; }
			set { mPattern = value; }
		}

		public System.Reflection.Emit.CustomAttributeBuilder Create()
		{
			var result = new CustomAttribute{Type=typeof(DFRegexValidatorAttribute)};
			result.Parameters.Add(Pattern);

			result.SmartAdd("ErrorMessage", ErrorMessage);
			result.SmartAdd("NotAllowNull", NotAllowNull);

			return result.Create();
		}
	}

	public class DFNotEmpty : DFValidatorBase, IDboAttribute
	{
		public System.Reflection.Emit.CustomAttributeBuilder Create()
		{
			// DFNotEmpty has no NotAllowNull, so only ErrorMessage is added as a named value.
			var result = new CustomAttribute { Type = typeof(DFNotEmptyAttribute) };
			result.SmartAdd("ErrorMessage", ErrorMessage);
			return result.Create();			
		}
	}
}
