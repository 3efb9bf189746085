/*
 * Applies the Plate passed under Result on this system. When running as MainSystem, it also
 * forwards the same space to the _bc path so that the selection is broadcast.
 */
using Forks.EnterpriseServices;
using Forks.Utils;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Collections.Generic;
using FendaVan.WebPluginFramework.BL;

namespace FendaVan.WebPluginFramework.BLExports
{
    [BLExport]
    public class SelectPlate : IBLMethod
    {
        public void Execute(IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            Plate p = space.As<Plate>("Result");
            PlateManager.SelectPlate(p);

            // Only the main system rebroadcasts. A receiver that is not MainSystem runs the same
            // method but skips this branch, so the broadcast does not repeat.
            if (Wpf.SubSystem == "MainSystem")
            {
                //主系统广播
                var cmdPath = "/_bc/Wpf/BLExports/SelectPlate";
                RemoteBL.Call(cmdPath, space);
            }
        }

        public System.Collections.Generic.IEnumerable<BL.IBLValidator> Validators
        {
            get { return Forks.Utils.Collections.EnumerableUtil.Null<BL.IBLValidator>(); }
        }
    }
}
