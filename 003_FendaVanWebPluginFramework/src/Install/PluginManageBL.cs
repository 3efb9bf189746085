/*
 * Two marker attributes sort plugin patch classes into those that run before the data upgrade and
 * those that run after the schema update. Three business classes then read and write the
 * installation records through the BL session. InstalledPatchBL and InstalledPluginBL hold the
 * current state: which patches have run and which version is installed. InstallLogBL appends a
 * history row for each operation. It builds each row with one of two factory helpers, which fill
 * the shared fields and set Success to true; the failure methods then set Success to false and
 * store the message. Writes are queued with Session.AddNew or AddUpdate, and timestamps come from
 * BLContext.Now.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using System.Diagnostics.CodeAnalysis;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework.BL;

namespace FendaVan.WebPluginFramework.Install
{
	#region PatchPre and Patch

	/// <summary>
	/// 框架使用<see cref="PluginPatch"/>的Execute()方法来执行数据的补丁,子系统可以同样的方式来执行数据的补丁.
	/// 其中,类型继承自<c>PluginPatch</c>且具有<c>DataPrePatchAttribute</c>特性将在数据升级之前执行.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class DataPrePatchAttribute : Attribute
	{
		// See Also: FendaVan.WebPluginFramework.Install.PluginPatch
	}

	/// <summary>
	/// 框架使用<see cref="PluginPatch"/>的Execute()方法来执行数据的补丁,子系统可以同样的方式来执行数据的补丁.
	/// 其中,类型继承自<c>PluginPatch</c>且具有<c>DataPatchAttribute</c>特性将在数据升级，更新结构后执行.
	/// 类似于Update_x_x_x_xxx类.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class DataPatchAttribute : Attribute
	{
		// See Also: FendaVan.WebPluginFramework.Install.PluginPatch
	}

	#endregion

	#region InstalledPatchBL
	[Log(Disabled = true)]
	public class InstalledPatchBL 
        : BusinessClass
        ,IInstalledPatchBL
    {
        

        public IList<InstalledPatch> GetAll()
        {
            var q = new DmoQuery(typeof(InstalledPatch));

            // Sorts by FinishTime with the flag set, the same flag the log query uses on ID. The
            // plugin query sorts by Name without it.
            q.OrderBy.Expressions.Add(DQOrderByExpression.Create("FinishTime", true));

            return Session.ExecuteReader(q).Cast<InstalledPatch>().ToList();
        }

        /// <summary>
        /// Uses the plugin name and the patch type's full name as the record's composite key. The
        /// version stored is the plugin's AppVersion at the time of the call.
        /// </summary>
        public void NewPatch(Plugin plugin, Type patchClass)
        {
            // write patch install record

            Session.AddNew(new InstalledPatch
            {
                Plugin = plugin.Name,
                PatchClass = patchClass.FullName,
                PluginVersion = plugin.AppVersion,
                FinishTime = BLContext.Now
            });
        }

    }
	#endregion

	#region InstalledPluginBL
	public class InstalledPluginBL 
        : BusinessClass
        , IInstalledPluginBL
    {

        public IList<InstalledPlugin> GetAll()
        {
            var q = new DmoQuery(typeof(InstalledPlugin));

            q.OrderBy.Expressions.Add(DQOrderByExpression.Create("Name"));

            // Uses ExecuteList, where the other two GetAll methods use ExecuteReader.
            return Session.ExecuteList(q).Cast<InstalledPlugin>().ToList();
        }

        public void NewPlugin(Plugin p)
        {
            // write plugin record

            var plugin = new InstalledPlugin();

            // The timestamp, name and version are all set before the record is queued for insert.
            plugin.UpdateTime = BLContext.Now;
            plugin.Name = p.Name;
            plugin.Version = p.AppVersion;
            Session.AddNew(plugin);
        }

        /// <summary>
        /// Builds an identity from the single key field Name and loads the row. A missing row
        /// raises WpfException instead of returning null.
        /// </summary>
        private InstalledPlugin Load(string name)
        {
            var ph = new PropertyHash(1);
            ph.Add("Name", name);
            var identity = new DmoIdentity(typeof(InstalledPlugin), ph);

            var plugin = (InstalledPlugin)Session.Load(identity);

            if (plugin == null)
            {
                throw new WpfException("Internal error: 36fb0dd7-3752-41e0-a2c5-6489dfdcfe36");
            }

            return plugin;
        }

        public void Update(Plugin p)
        {
            // Load throws when the plugin has no row, so NewPlugin must have recorded the plugin
            // first.
            var installedPlugin = Load(p.Name);

            installedPlugin.Version = p.AppVersion;
            installedPlugin.UpdateTime = BLContext.Now;
            Session.AddUpdate(installedPlugin);
        }
    }
	#endregion

	#region InstallLogBL
	[Log(Disabled = true)]
	public class InstallLogBL 
        : BusinessClass
        ,IInstallLogBL
	{
		//创建Plugin的日志
		private static InstallLog CreatePlugin(Plugin plugin, DateTime start, string operation, string msg)
		{
			var log = new InstallLog();
			log.Plugin = plugin.Name;
			log.FinishTime = BLContext.Now;
			log.Message = msg;
			log.Operation = operation;
			log.StartTime = start;
			log.OperationObject = string.Empty;
			log.PluginVersion = plugin.AppVersion;
			log.Success = true;
			return log;
		}

        // 安装/更新PLUGIN成功
		public void NewPlugin(Plugin plugin, DateTime start)
		{
			// The install label covers both first installs and re-installs. Failures use the same
			// label with Success set to false.
			Session.AddNew(CreatePlugin(plugin,start,"安装",string.Empty));
		}

        // 标记TABLE存在
        public void MarkPlugin(Plugin plugin)
        {
            // There is no separate start moment, so the current time serves as both start and
            // finish.
            Session.AddNew(CreatePlugin(plugin, BLContext.Now, "标记", string.Empty));
        }

        // 查询
        public IList<InstallLog> GetAll()
        {
            var q = new DmoQuery(typeof(InstallLog));
            q.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));

            return Session.ExecuteReader(q).Cast<InstallLog>().ToList();
        }

        // 安装/更新PLUGIN失败
		public void NewPluginFail(Plugin plugin, string msg, DateTime start)
		{
			// The message starts empty and is then overwritten, so only a failure entry carries
			// the error text.
			InstallLog log = CreatePlugin(plugin, start, "安装", string.Empty);
			log.Message = msg;
			log.Success = false;
			Session.AddNew(log);
		}

		//创建patch的日志
		private static InstallLog CreatePatch(Plugin plugin, Type type, DateTime start, string operation)
		{
			var log = new InstallLog();
			log.Plugin = plugin.Name;
			log.OperationObject = type.FullName;
			log.Message = string.Empty;
			log.Operation = operation;
			log.StartTime = start;
			log.PluginVersion = plugin.AppVersion;
			log.Success = true;
			log.FinishTime = BLContext.Now;
			return log;
		}

        // 补丁成功
		public void NewPatch(Plugin plugin, Type type, DateTime start)
		{
			Session.AddNew(CreatePatch(plugin, type, start, "补丁"));
		}

        // 标记PATCH
        public void MarkPatch(Plugin plugin, Type type)
        {
            // Uses a label different from the one in NewPatch, so a recorded patch that did not
            // run can be told apart from one that did.
            Session.AddNew(CreatePatch(plugin, type, BLContext.Now, "标记补丁"));
        }

        // patch失败
		public void PatchFail(Plugin plugin, Type type, DateTime start, string msg)
		{
			InstallLog log = CreatePatch(plugin, type, start, "补丁");
			log.Success = false;
			log.Message = msg;
			Session.AddNew(log);
		}

        // 更新PLUGIN版本号成功
        public void UpdatePlugin(Plugin plugin, DateTime start)
        {
            Session.AddNew(CreatePlugin(plugin, start, "更新", string.Empty));
        }

        // 同步DB
        public void SyncSchema(Plugin plugin, DateTime start, string msg)
        {
            Session.AddNew(CreatePlugin(plugin, start, "同步", msg));
        }

        // 同步DB失败
        public void SyncSchemaFail(Plugin plugin, DateTime start, string msg)
        {
            // Keeps the sync label and the message, and changes only Success.
            var log = CreatePlugin(plugin, start, "同步", msg);
            log.Success = false;
            Session.AddNew(log);
        }

    }

    #endregion

}
