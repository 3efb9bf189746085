/*
 * Answers whether a named plugin is installed. Execute reads Name from the space and writes
 * PluginManager's boolean answer to Result. Installed asks another system the same question by
 * calling this method remotely.
 */
using FendaVan.WebPluginFramework;
using FendaVan;
using Forks.EnterpriseServices.SqlDoms;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using System.Collections.Generic;
using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices;

namespace FendaVan.WebPluginFramework.BLExports
{
    [BLExport]
    public class PluginInstalled : IBLMethod
    {
        public void Execute(IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            string pluginName = space.As<string>("Name");
            space.Add("Result", PluginManager.Current.Installed(pluginName));
        }

        public IEnumerable<IBLValidator> Validators
        {
            get { return Forks.Utils.Collections.EnumerableUtil.Null<IBLValidator>(); }
        }

        public static bool Installed(string systemName, string pluginName)
        {
            // For example, systemName Shop and pluginName X call
            // /Shop/Wpf/BLExports/PluginInstalled with Name set to X. The remote Execute writes
            // Result into the same space, which is then read back as a bool.
            var path = string.Format("/{0}/Wpf/BLExports/PluginInstalled", systemName);
            var ds = new Forks.EnterpriseServices.DomainSpace();
            ds.Add("Name", pluginName);
            RemoteBL.Call(path, ds);
            return ds.As<bool>("Result");
        }

    }
}
