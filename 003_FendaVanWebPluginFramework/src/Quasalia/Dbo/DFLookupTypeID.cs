/*
 * Attaches a lookup TypeID to a generated property and lets DboGen check it against the manager's
 * allowed range before the attribute is emitted.
 */
namespace Quasalia.Dbo
{
	using System.Reflection.Emit;
	using Forks.EnterpriseServices.DataForm;
	using Forks.Utils;
	using FendaVan.WebPluginFramework;

	public class DFLookupTypeID : IDboAttribute
	{
		ushort mTypeID;
		public ushort TypeID
		{
			get { return mTypeID; }
			set { mTypeID = value; }
		}

		public CustomAttributeBuilder Create()
		{
			var ctor = ReflectionUtil.EGetConstructor<ushort>(typeof(DFLookupTypeIDAttribute));
			return new CustomAttributeBuilder(ctor, new object[] { TypeID });
		}

		internal void Valid(DboManager man, DboClass cls, DboField field)
		{
			// The accepted range is inclusive at both ends: with LookupTypeIDMin 100 and
			// LookupTypeIDLen 20, IDs 100 to 120 pass while 99 or 121 throw.
			if (TypeID < man.LookupTypeIDMin || TypeID > man.LookupTypeIDMin + man.LookupTypeIDLen)
				throw new WpfException("Dbo类'{0}'的LookupValue属性'{1}'的TypeID'{2}'超出了DboManager允许的范围({3}+{4})",
					cls.Name, field.Name, TypeID, man.LookupTypeIDMin, man.LookupTypeIDLen);
		}
	}
}
