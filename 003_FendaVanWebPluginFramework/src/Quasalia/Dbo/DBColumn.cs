/*
 * Holds optional column settings and builds a DbColumnAttribute from them for emitted types.
 */
using System;
using System.Data;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataDictionary;

namespace Quasalia.Dbo
{
	public class DBColumn : IDboAttribute
	{
        public SqlDbType? DbType { get; set; }
        public int? Length { get; set; }
        public byte? Precision { get; set; }
        public byte? Scale { get; set; }

		public bool? AllowNull { get; set; }
        public Object DefaultValue { get; set; }
        public bool? Unique { get; set; }
        public IndexType? Index { get; set; }

        public System.Reflection.Emit.CustomAttributeBuilder Create()
        {
            // No constructor arguments are added, so the parameterless constructor is used and
            // only settings that have values become named properties. For example, Length = 300
            // with everything else unset yields a DbColumnAttribute with just Length set to 300.
            CustomAttribute att = new CustomAttribute { Type = typeof(DbColumnAttribute) };

            att.SmartAdd("DbType", DbType);
            att.SmartAdd("Length", Length);
            att.SmartAdd("Scale", Scale);
            att.SmartAdd("Precision", Precision);

            att.SmartAdd("AllowNull", AllowNull);
            att.SmartAdd("DefaultValue", DefaultValue);
            att.SmartAdd("Unique", Unique);
            att.SmartAdd("Index", Index);

            return att.Create();
        }
    }
}
