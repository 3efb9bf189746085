/*
 * User-facing RPC calls: a password change for the logged-in user, an anonymous name search over
 * active users, the unread message count, and a trimmed copy of the current user.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using Quasalia.MainSystem.Messages;
using Quasalia.MainSystem.Utils;

namespace Quasalia.MainSystem.Rpcs
{
    [Rpc]
    public static class UserRpc
    {
        [Rpc]
        public static void ChangePassword(string oldPassword, string newPassword)
        {
            IUserBL bl = BIFactory.Create<IUserBL>();
            // The new password is checked against the password rules before the BL receives both
            // the new and the old password.
            PasswordUtil.CheckPasswordWhenChange(BLContext.User, newPassword, null);
            bl.ChangePassword(BLContext.User, newPassword, oldPassword);
        }

        [Rpc(RpcFlags.Anonymity)]
        public static DFDataTable Search(string searchKey)
        {
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(WpfUser)));
            query.Where.Conditions.Add(DQCondition.EQ("Stopped", false));
            query.Columns.Add(DQSelectColumn.Field("Name"));
            if (!string.IsNullOrEmpty(searchKey))
            {
                // A key such as "li" becomes "%li%" and is matched against either Name or Spell.
                // An empty or null key skips this filter and returns every user not marked
                // Stopped.
                searchKey = "%" + searchKey + "%";
                query.Where.Conditions.Add(
                    DQCondition.Or(
                    DQCondition.Like("Name", searchKey),
                    DQCondition.Like("Spell", searchKey)
                    ));
            }
            // Only the Name column is selected, so the returned table holds just names.
            return new DFDataAdapter(new LoadArguments(query)).Fill();
        }

        [Rpc]
        public static long GetUnReadMessageCount()
        {
            var bl = BIFactory.Create<IUserMessageBL>();
            return bl.GetUnReadMessageCount(BLContext.User.ID);
        }

        [Rpc]
        public static WpfUser GetCurrentUser()
        {
            var user = BLContext.User;
            // A fresh WpfUser is built with only ID, Name and RoleSchema copied, so no other
            // property of the context user is sent back.
            return new WpfUser()
            {
                ID = user.ID,
                Name = user.Name,
                RoleSchema = user.RoleSchema,
            };
        }
    }
}
