/*
 * Issues single-use authorization codes keyed by URL and username, and maintains the table that
 * maps external usernames per source to local usernames. GetOrGenCode returns the stored code for
 * a URL and username pair or inserts a new one. Verify deletes a matching code, so each code
 * verifies only once. A lazily created shared instance is exposed through Instance.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.BL
{
    public class UnitedAuthBL : BusinessClass, IUnitedAuthBL
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once, thread-safely, on the first
        /// read of Instance.
        /// </summary>
        static Lazy<IUnitedAuthBL> mInstance = new Lazy<IUnitedAuthBL>(()=>
        {
            return BIFactory.Create<IUnitedAuthBL>();
        });

        public static IUnitedAuthBL Instance { get { return mInstance.Value; } }

        public string GetOrGenCode(string url, string username)
        {
            var key = new PropertyHash(2);
            key.Add("Url", url);
            key.Add("Username", username);
            // The two-part key matches UnitedAuthCode's KeyField attributes, so Load finds at most
            // one row and repeated calls return the same code.
            var id = new DmoIdentity(typeof(Quasalia.MainSystem.BO.UnitedAuthCode), key);
            var dmo = (Quasalia.MainSystem.BO.UnitedAuthCode)Session.Load(id);
            if (dmo != null)
                return dmo.Code;
            dmo = new Quasalia.MainSystem.BO.UnitedAuthCode();
            dmo.Url = url;
            dmo.Username = username;
            // Format "N" gives 32 hex digits with no hyphens.
            dmo.Code = Guid.NewGuid().ToString("N");
            Session.Insert(dmo);
            return dmo.Code;
        }


        public void Verify(string username, string code)
        {
            var query = new DmoQuery(typeof(Quasalia.MainSystem.BO.UnitedAuthCode));
            query.Where.Conditions.Add(
                DQCondition.EQ("Code", code));
            query.Where.Conditions.Add(
                DQCondition.EQ("Username", username));
            query.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);
            // Code and Username must both match, so a code issued to another user fails
            // verification.
            var dmo = query.EExecuteScalar<Quasalia.MainSystem.BO.UnitedAuthCode>();
            if (dmo == null)
                throw new Exception("验证失败");
            Session.Delete(dmo);
        }

        public void AddOuterAuthUser(string source, string outerUsername, string localUsername)
        {
            if(string.IsNullOrEmpty(source) || string.IsNullOrEmpty(outerUsername) || 
                string.IsNullOrEmpty(localUsername))
                throw new Exception("数据不完整");
            var userBL = BIFactory.Create<IUserBL>(this);
            // The local user must already exist before the mapping is queued with AddNew.
            if (!userBL.Exist(localUsername))
                throw new Exception(string.Format("用户名{0}在本地系统中不存在", localUsername));
            Session.AddNew(new Quasalia.MainSystem.BO.OuterAuthUser() {
                Source = source, ForeignUsername = outerUsername, 
                LocalUsername = localUsername});
        }

        public void DeleteOuterAuthUser(string source, string outerUsername)
        {
            // Only the key fields are set, and they are what identifies the row to delete.
            Session.AddDelete(new Quasalia.MainSystem.BO.OuterAuthUser() {
                Source = source, ForeignUsername =outerUsername});
        }



        public void AddAllAuthUsersFromSys(string source)
        {
            var query = new DQueryDom(new JoinAlias(typeof(WpfUser)));
            query.Where.Conditions.Add(DQCondition.EQ("Stopped", false));
            query.Columns.Add(DQSelectColumn.Field("Name"));
            foreach (string item in query.EExecuteList<string>(this.Session))
            {
                // The internal and userAdmin accounts are skipped. Each other active user maps to
                // the same name, and AddUpdateOrInsert keeps one row per key when this runs again.
                if (item == "internal" || item == "userAdmin")
                    continue;
                var outerAuthUser = new Quasalia.MainSystem.BO.OuterAuthUser()
                {
                    Source = source,
                    ForeignUsername = item,
                    LocalUsername = item
                };
                Session.AddUpdateOrInsert(outerAuthUser);
            }
        }

        public void RemoveAllAuthUsers(string source)
        {
            var delDom = new Forks.EnterpriseServices.DomainObjects2.DQuery.DQDeleteDom(
                typeof(Quasalia.MainSystem.BO.OuterAuthUser));
            // Removes every mapping for the source in a single delete statement.
            delDom.Where.Conditions.Add(DQCondition.EQ("Source", source));

            Session.ExecuteNonQuery(delDom);
        }
    }
}
