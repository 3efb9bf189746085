/*
 * Declares three business interfaces for installation bookkeeping. IInstallLogBL records the
 * start, the completion mark and any failure of plugin installs, updates, patches and schema
 * syncs. IInstalledPatchBL and IInstalledPluginBL list and record which patches and plugins are
 * installed.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using IDbTransaction = System.Data.IDbTransaction;

namespace FendaVan.WebPluginFramework.Install
{
    [BusinessInterface(typeof(InstallLogBL))]
    public interface IInstallLogBL
    {
        void NewPlugin(Plugin plugin, DateTime start);
        void MarkPlugin(Plugin plugin);
        void NewPluginFail(Plugin plugin, string msg, DateTime start);
        void UpdatePlugin(Plugin plugin, DateTime start);
        /// <summary>
        /// A patch is identified by its plugin plus its patch Type; PatchFail also records the
        /// start time and the message.
        /// </summary>
        void NewPatch(Plugin plugin, Type type, DateTime start);
        void MarkPatch(Plugin plugin, Type type);
        void PatchFail(Plugin plugin, Type type, DateTime start, string msg);
        void SyncSchema(Plugin plugin, DateTime start, string msg);
        void SyncSchemaFail(Plugin plugin, DateTime start, string msg);

        IList<InstallLog> GetAll();
    }

    [BusinessInterface(typeof(InstalledPatchBL))]
    public interface IInstalledPatchBL
    {
        IList<InstalledPatch> GetAll();
        void NewPatch(Plugin plugin, Type patchClass);
    }

    /// <summary>
    /// Logging is switched off for every member through the interface-level attribute.
    /// </summary>
    [BusinessInterface(typeof(InstalledPluginBL))]
    [Log(Disabled = true)]
    public interface IInstalledPluginBL
    {
        IList<InstalledPlugin> GetAll();
        void NewPlugin(Plugin p);
        void Update(Plugin p);
    }
}
