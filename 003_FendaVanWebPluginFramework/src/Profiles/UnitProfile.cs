/*
 * Maps one WPF_UnitProfile row per plugin, keyed by the plugin name with no generated key. Each
 * row holds that plugin's unit profile as a binary-serialized blob, which UnitProfileBL writes and
 * reads.
 */
using System;
using System.Data;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using System.Diagnostics.CodeAnalysis;

namespace FendaVan.WebPluginFramework.Profiles
{
	///<summary> 插件级个性化信息持久层业务实体类的定义。 </summary>
	[MapToTable(TableName)]
	[KeyField("Plugin", default(KeyGenType))]
	[BOClass]
	public class UnitProfile
	{
		///<summary> 对应表名。 </summary>
		public const String TableName = "WPF_UnitProfile";

		private String mPlugin;
		///<summary> 插件名。 </summary>
		[DbColumn(DbType = SqlDbType.VarChar, Length = 100)]
		public String Plugin
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mPlugin; }
			[System.Diagnostics.DebuggerStepThrough]
			set { mPlugin = value; }
		}

		/// <summary>
		/// A non-null varbinary column of at most 8000 bytes, so the serialized profile has to fit
		/// within that size.
		/// </summary>
		private Byte[] mProfile;
		///<summary> 插件级个性化信息的二进制序列化字节流。 </summary>
		[DbColumn(DbType = SqlDbType.VarBinary, Length = 8000, AllowNull = false)]
		[SuppressMessage("Microsoft.Performance", "CA1819")]
		public Byte[] Profile
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mProfile; }
			[System.Diagnostics.DebuggerStepThrough]
			set { mProfile = value; }
		}
	}
}
