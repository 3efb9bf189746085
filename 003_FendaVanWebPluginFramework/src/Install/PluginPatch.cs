using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework.Install
{
    /// <summary>
    /// Installs the plugins in the database, each after those it relies on and in a transaction of its own. A plugin new
    /// to the database gets the tables of its BO assemblies and its first rows (the WpfUnitDbInit attributes of its
    /// assemblies, which repeat what its patches do to older data); its patches are only marked. A plugin in the
    /// database runs its new [DataPrePatch]es, completes its tables, runs its new [DataPatch]es. Then its record takes
    /// its version. A patch runs once (WPF_InstalledPatches); each step is logged in WPF_InstallLogs; a failure is
    /// logged, and thrown.
    /// </summary>
    public sealed class PluginPatch
    {
        public void Execute()
        {
            foreach (var plugin in PluginManager.Current.SortByDependency())
                Install(plugin);
        }

        static void Install(Plugin plugin)
        {
            var start = BLContext.Now;
            Action<IInstallLogBL, string> fail = (log, msg) => log.NewPluginFail(plugin, msg, start);
            try
            {
                using (var context = new TransactionContext())
                {
                    var plugins = BIFactory.Create<IInstalledPluginBL>(context);
                    var patches = BIFactory.Create<IInstalledPatchBL>(context);
                    var log = BIFactory.Create<IInstallLogBL>(context);
                    var installed = plugins.GetAll().FirstOrDefault(p => p.Name == plugin.Name);
                    var done = new HashSet<string>(patches.GetAll().Where(p => p.Plugin == plugin.Name).Select(p => p.PatchClass));
                    var todo = Patches(plugin).Where(t => !done.Contains(t.FullName)).ToList();
                    foreach (var type in todo.Where(t => installed == null || t.IsDefined(typeof(DataPrePatchAttribute), false)))
                    {
                        if (installed == null) log.MarkPatch(plugin, type);
                        else Run(type, context, log, plugin, ref fail);
                        patches.NewPatch(plugin, type);
                    }

                    var sync = BLContext.Now;
                    fail = (l, msg) => l.SyncSchemaFail(plugin, sync, msg);
                    var tables = string.Join(", ", plugin.GetAssembliesByType(AssemblyFileTypes.BO)
                        .Select(a => Dmo.SyncSchema(context.Session, a)).Where(t => t.Length > 0));
                    if (tables.Length > 0) log.SyncSchema(plugin, sync, tables);
                    if (installed == null)
                    {
                        fail = (l, msg) => l.NewPluginFail(plugin, msg, start);
                        foreach (WpfUnitDbInitAttribute init in plugin.GetAssembliesByType(AssemblyFileTypes.Assembly)
                            .SelectMany(a => a.GetCustomAttributes(typeof(WpfUnitDbInitAttribute), false)))
                            init.Init(context);
                    }
                    foreach (var type in todo.Where(t => installed != null && t.IsDefined(typeof(DataPatchAttribute), false)))
                    {
                        Run(type, context, log, plugin, ref fail);
                        patches.NewPatch(plugin, type);
                    }

                    if (installed == null)
                    {
                        plugins.NewPlugin(plugin);
                        log.NewPlugin(plugin, start);
                    }
                    else if (installed.Version != plugin.AppVersion)
                    {
                        plugins.Update(plugin);
                        log.UpdatePlugin(plugin, start);
                    }
                    context.Commit();
                }
            }
            catch (Exception e)
            {
                using (var context = new TransactionContext())
                {
                    fail(BIFactory.Create<IInstallLogBL>(context), e.ToString());
                    context.Commit();
                }
                throw;
            }
        }

        static void Run(Type type, TransactionContext context, IInstallLogBL log, Plugin plugin, ref Action<IInstallLogBL, string> fail)
        {
            var start = BLContext.Now;
            fail = (l, msg) => l.PatchFail(plugin, type, start, msg);
            ((IDataPatch)Activator.CreateInstance(type, true)).Execute(context);
            log.NewPatch(plugin, type, start);
        }

        /// <summary>
        /// The patch classes of the plugin's assemblies, by full name (dated names run in date order).
        /// </summary>
        static IEnumerable<Type> Patches(Plugin plugin)
        {
            return plugin.GetAssembliesByType(AssemblyFileTypes.Assembly).SelectMany(a => a.GetTypes())
                .Where(t => typeof(IDataPatch).IsAssignableFrom(t) && !t.IsAbstract
                            && (t.IsDefined(typeof(DataPatchAttribute), false) || t.IsDefined(typeof(DataPrePatchAttribute), false)))
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
        }
    }
}
