/*
 * Makes sure a Plate row with ID 0 exists, and inserts one named "总部" within the given transaction
 * when the lookup finds none.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using FendaVan.WebPluginFramework.Install;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;


namespace FendaVan.WebPluginFramework.DataPatches
{
    [DataPatch]
    public class DefaultPlatePatch : IDataPatch
    {
        public void Execute(TransactionContext context)
        {
            var cmd = new DQueryDom(new JoinAlias(typeof(Plate)));
            cmd.Where.Conditions.Add(DQCondition.EQ("ID", 0));
            cmd.Columns.Add(DQSelectColumn.Field("ID"));
            // A null scalar means no row has ID 0. Running the patch again finds the row and
            // inserts nothing, so repeats add no duplicates.
            if (context.Session.ExecuteScalar(cmd) == null)
            {
                Plate plate = new Plate() { ID = 0, Name = "总部" };
                context.Session.Insert(plate);
            }
        }
    }
}
