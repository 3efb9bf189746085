/*
 * Holds two IDboAttribute types that emit relationship attributes on generated properties: Join
 * passes a pair of property names to JoinAttribute, and ReferenceTo passes a referenced class type
 * and property name to ReferenceToAttribute.
 */
using System;
namespace Quasalia.Dbo
{
	using Forks.Utils;
	using Forks.EnterpriseServices.DomainObjects2;
	using System.Reflection.Emit;

	public class Join : IDboAttribute
	{
		string mSelfProperty;
		public string SelfProperty
		{
			get { return mSelfProperty; }
			set { mSelfProperty = value; }
		}

		string mOtherProperty;
		public string OtherProperty
		{
			get { return mOtherProperty; }
			set { mOtherProperty = value; }
		}

		public CustomAttributeBuilder Create()
		{
			var ctor = ReflectionUtil.EGetConstructor<string, string>(typeof(JoinAttribute));
			return new CustomAttributeBuilder(ctor, new[] { SelfProperty, OtherProperty});
		}
	}

	public class ReferenceTo : IDboAttribute
	{
		Type mRefDmoClass;
		public Type RefDmoClass
		{
			get { return mRefDmoClass; }
			set { mRefDmoClass = value; }
		}

		string mRefProperty;
		public string RefProperty
		{
			get { return mRefProperty; }
			set { mRefProperty = value; }
		}

		public CustomAttributeBuilder Create()
		{
			var ctor = ReflectionUtil.EGetConstructor<Type, string>(typeof(ReferenceToAttribute));
			// RefDmoClass is passed as a Type, which the custom attribute stores as a type
			// argument.
			return new CustomAttributeBuilder(ctor, new object[] {RefDmoClass, RefProperty});
		}
	}
}
