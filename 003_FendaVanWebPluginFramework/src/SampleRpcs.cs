/*
 * Exposes sample RPC methods: arithmetic and echo calls, the current user's name, and a user list
 * loaded through a data-form adapter either in full or as a paged table.
 */
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.SqlDoms;

namespace FendaVan.WebPluginFramework
{
    [Rpc]
   public static class SampleRpcs
    {
        [Rpc]
        public static double Add(double x, double y)
        {
            return x + y;
        }

        [Rpc]
        public static double Sub(double x, double y)
        {
            return x - y;
        }

        [Rpc]
        public static string WhoAmI()
        {
            return BLContext.User.Name;
        }

        [Rpc]
        public static System.DateTime EchoDate(System.DateTime value)
        {
            return value;
        }

        [Rpc]
        public static DFDataTable GetAllUsers()
        {
            var dq = CreateUserQuery();
            var arg = new LoadArguments(dq);
             
            var da = new DFDataAdapter(arg);
            return da.Fill();
        }



        [Rpc]
        public static PagedDFDataTable GetUsers(int start, int len)
        {
            var dq = CreateUserQuery();
            // The range is set on a freshly built query, so the paging of one call never carries
            // over to another.
            dq.Range = new SelectRange(start, len);

            var arg = new LoadArguments(dq);
            var da = new DFDataAdapter(arg);
            return da.PagedFill();
        }

        /// <summary>
        /// Builds a new query over WpfUser on each call, selecting ID, Name and RoleSchema and
        /// keeping only users whose Stopped equals false.
        /// </summary>
        private static DQueryDom CreateUserQuery()
        {
            var join = new JoinAlias(typeof(WpfUser));
            var dq = new DQueryDom(join);
            dq.Columns.Add(DQSelectColumn.Field("ID"));
            dq.Columns.Add(DQSelectColumn.Field("Name"));
            dq.Columns.Add(DQSelectColumn.Field("RoleSchema"));
            dq.Where.Conditions.Add(DQCondition.EQ("Stopped", false));
            return dq;
        }
    }
}
