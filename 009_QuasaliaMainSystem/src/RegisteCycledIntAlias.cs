/*
 * Exported business method that reads "GroupName", "DependOn" and "Info" from the DomainSpace and
 * passes them to CycledIntAlias.RegisteAlias. It stores the return value under "Result" in the
 * same space, so callers read the outcome from there.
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
    public class RegisteCycledIntAlias : IBLMethod
    {
        public void Execute(IBMContext context, DomainSpace space)
        {
            string groupName = space.As<string>("GroupName");
            string dependOn = space.As<string>("DependOn");
            object info = space.As<object>("Info");
            space.Add("Result", CycledIntAlias.RegisteAlias(groupName, dependOn, info));
        }

        public IEnumerable<IBLValidator> Validators
        {
            // No validators run before Execute.
            get { return EnumerableUtil.Null<IBLValidator>(); }
        }
    }


}
