/*
 * Three persisted records keep plugin installation bookkeeping. InstalledPatch notes that a patch
 * class finished for a plugin, with the time and the plugin version. InstalledPlugin holds each
 * plugin's current version and last update time. InstallLog is an append-only history with one row
 * per operation, recording start and finish times, the target object, whether it succeeded, and a
 * message. The column sizes limit the values: plugin names to 30 characters, versions to 12, and
 * class names to 300.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Forks.EnterpriseServices.DomainObjects2;
using System.Data;
using Forks.Utils;

namespace FendaVan.WebPluginFramework.Install
{
	#region InstalledPatch
    /// <summary>
    /// The key is the plugin name together with the patch class name, so each patch class has at
    /// most one row per plugin.
    /// </summary>
    [KeyField("Plugin")]
    [KeyField("PatchClass")]
    [BOClass]
	[MapToTable("WPF_InstalledPatches")]
	public class InstalledPatch
	{
		[DbColumn(DbType = System.Data.SqlDbType.VarChar, Length = 30)]
		public string Plugin
		{
			get;
			set;
		}

		[DbColumn(DbType = System.Data.SqlDbType.VarChar, Length = 300)]
		public string PatchClass
		{
			get;
			set;
		}

		[DbColumn(AllowNull = false)]
		public DateTime FinishTime
		{
			get;
			set;
		}

		[DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.VarChar, Length = 12)]
		public string PluginVersion
		{
			get;
			set;
		}
	}
	#endregion

	#region InstalledPlugin
	/// <summary>
	/// Keyed by plugin name alone: one row per plugin, holding its current version.
	/// </summary>
	[KeyField("Name")]
	[Serializable]
	[BOClass]
	[MapToTable("WPF_InstalledPlugins")]
	public class InstalledPlugin
	{

		[DbColumn(DbType = System.Data.SqlDbType.VarChar, Length = 30)]
		public string Name
		{
			get;
			set;
		}

		[DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.VarChar, Length = 12)]
		public string Version
		{
			get;
			set;
		}

		[DbColumn(AllowNull = false)]
		public DateTime UpdateTime
		{
			get;
			set;
		}
    }

    #endregion

    #region InstallLog
    [BOClass]
    [KeyField("ID", KeyGenType.IDENTITY)]
    [MapToTable("WPF_InstallLogs")]
    public class InstallLog
    {
        /// <summary>
        /// Identity key; the install log BL sorts the history by it.
        /// </summary>
        public long ID
        {
            get;
            set;
        }

        [DbColumn(DbType = System.Data.SqlDbType.VarChar, Length = 30)]
        public string Plugin
        {
            get;
            set;
        }

        [DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.VarChar, Length = 12)]
        public string PluginVersion
        {
            get;
            set;
        }

        [DbColumn(AllowNull = false)]
        public DateTime StartTime
        {
            get;
            set;
        }

        [DbColumn(AllowNull = false)]
        public DateTime FinishTime
        {
            get;
            set;
        }

        /// <summary>
        /// Holds at most four characters. InstallLogBL writes short labels here, and the longest is
        /// the four-character patch-marking label.
        /// </summary>
        [DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.NVarChar, Length = 4)]
        public string Operation
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the full type name of the patch. Plugin-level entries store an empty string here.
        /// </summary>
        [DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.VarChar, Length = 300)]
        public string OperationObject
        {
            get;
            set;
        }

        public bool Success
        {
            get;
            set;
        }

        /// <summary>
        /// Not nullable, so the writers pass an empty string when there is nothing to report.
        /// </summary>
        [DbColumn(AllowNull = false, DbType = System.Data.SqlDbType.NText)]
        public string Message
        {
            get;
            set;
        }
    }
	#endregion
}
