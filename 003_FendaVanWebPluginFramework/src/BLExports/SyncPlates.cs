/*
 * Replaces every Plate on a subsystem with the array sent under Result. It deletes all Plate rows,
 * then adds each received plate through the same context session, so both steps are committed
 * together when EExecute commits.
 */
using Forks.EnterpriseServices;
using Forks.Utils;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System;
using System.Collections.Generic;

namespace FendaVan.WebPluginFramework.BLExports
{
    [BLExport]
    public class SyncPlates : BL.IBLMethod
    {
        public void Execute(BL.IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            // Refused on MainSystem, so this method never deletes that system's plates.
            if (Wpf.SubSystem == "MainSystem")
                throw new Exception("主系统不能执行此方法SyncPlates");

            var daq = new Forks.EnterpriseServices.DomainObjects2.DQuery.DQDeleteDom(typeof(Plate));
            context.Session.ExecuteNonQuery(daq);

            var ps = space.As<Plate[]>("Result");
            foreach (var p in ps)
            {
                context.Session.AddNew(p);
            }
        }

        public System.Collections.Generic.IEnumerable<BL.IBLValidator> Validators
        {
            get { return BL.WpfInternalBLValidator.EnumerableValidators; }
        }
    }
}
