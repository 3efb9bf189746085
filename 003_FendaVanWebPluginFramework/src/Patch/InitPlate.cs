/*
 * Data patch that makes sure a Plate row with ID 0 exists: it queries for that ID and inserts a
 * row with that ID and a fixed name only when nothing comes back, so running it again after the
 * row exists changes nothing.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework.Install;

namespace FendaVan.WebPluginFramework.Patch
{
    [DataPatch]
    public class InitPlate : IDataPatch
    {
        public void Execute(TransactionContext context)
        {
            var dom = new DQueryDom(new JoinAlias(typeof(Plate)));
            dom.Where.Conditions.Add(DQCondition.EQ("ID", 0));
            dom.Columns.Add(DQSelectColumn.Field("ID"));

            if (context.Session.ExecuteScalar(dom) == null)
            {
                var plate = new Plate() { ID = 0, Name = "总部" };
                context.Session.Insert(plate);
            }
        }
    }
}
