/*
 * Exported business method that reads the "DependOn" value from the incoming DomainSpace and hands
 * it to CycledIntAlias.Clear, writing nothing back into the space.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils.Collections;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices;

namespace Quasalia.MainSystem
{
    [FendaVan.WebPluginFramework.BLExport]
    public class ClearCycledIntAlias : IBLMethod
    {
        public void Execute(IBMContext context, DomainSpace space)
        {
            string dependOn = space.As<string>("DependOn");
            CycledIntAlias.Clear(dependOn);
        }

        public IEnumerable<IBLValidator> Validators
        {
            // No validators are attached, so the value reaches Clear unchecked.
            get { return EnumerableUtil.Null<IBLValidator>(); }
        }
    }


}
