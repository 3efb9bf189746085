/*
 * Describes one property of a Dbo class as loaded from its definition file: name, prompt, declared
 * type, nullability, edit control, data kind and extra attributes. DboGen reads RealType to pick
 * the emitted property type, and DboFieldCollection keys fields by Name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FendaVan.WebControls2;

namespace Quasalia.Dbo
{
	using Forks.Utils;

	[ContentProperty("Attributes")]
	public class DboField
	{
		public DboField()
		{
		}

		private string mName;
		public string Name 
		{
			// An unset name is derived once from Prompt with Converter.GetPinYin and stored, so
			// changing Prompt afterwards leaves it as it was.
			get { return mName ?? (mName = Converter.GetPinYin(this.Prompt)); }
			set { mName = value; }
		}

		private string mPrompt;
		public string Prompt 
		{
			get { return mPrompt; }
			set { mPrompt = value; }
		}

		private Type mType;
		public Type Type 
		{
			get { return mType; }
			set { mType = value; }
		}

		private readonly IList<IDboAttribute> mAttributes = new List<IDboAttribute>();

		[Forks.EnterpriseServices.DFXaml2.NonDFXamlProperty]
		public Type RealType
		{
			get
			{
				if (this.Type == typeof(LookupValue))
					return this.Type;

				// A DateTime field becomes DateTime? whenever AllowNull was never assigned, even
				// though AllowNull then reads false; assigning false keeps plain DateTime, and an
				// int becomes int? only when AllowNull is true.
				if (mAllowNull == null && this.Type == typeof(DateTime))
					return typeof(DateTime?);

				if (this.Type.IsValueType && this.AllowNull)
					return ReflectionUtil.MakeNullableType(this.Type);

				return this.Type;
			}
		}

		public IList<IDboAttribute> Attributes
		{
			get { return mAttributes; }
		}

		string mDataKind;
		public string DataKind
		{
			get { return mDataKind; }
			set { mDataKind = value; }
		}

		DFEditControl mControlType;
		public DFEditControl ControlType
		{
			get { return mControlType; }
			set { mControlType = value; }
		}

		bool? mAllowNull;
		public bool AllowNull
		{
			get { return mAllowNull ?? false; }
			set { mAllowNull = value; }
		}
	}

	public sealed class DboFieldCollection : KeyedCollection<string, DboField>
	{
		protected override string GetKeyForItem(DboField item)
		{
			return item.Name;
		}
	}
}
