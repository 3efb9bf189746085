/*
 * Holds a single configuration row, stored under ID 0, with a client identifier and a registration
 * flag. Load reads that row and, when it is absent, creates it with a new Guid string as ClientID,
 * committing either way before returning it.
 */
using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;

namespace Quasalia.MainSystem.BO
{
    [BOClass]
    [KeyField("ID")]
    public class LoginServiceConfig
    {
        public long ID { get; set; }

        /// <summary>
        /// 客户端标识
        /// </summary>
        [DbColumn(AllowNull = false)]
        public string ClientID { get; set; }
        /// <summary>
        /// 是否已注册
        /// </summary>
        [LogicName("已注册")]
        public bool Bound { get; set; }


        public static LoginServiceConfig Load()
        {
            var key = new PropertyHash(1);
            key.Add("ID", 0L);
            var id = new DmoIdentity(typeof(LoginServiceConfig), key);
            using(var context = new TransactionContext())
            {
                var dmo = (LoginServiceConfig)context.Session.Load(id);
                if (dmo == null)
                {
                    // The new object's ID keeps its default of 0, so it is stored under the same
                    // key that the next Load reads.
                    dmo = new LoginServiceConfig();
                    dmo.ClientID = Guid.NewGuid().ToString();
                    context.Session.Insert(dmo);
                }
                context.Commit();
                return dmo;
            }
        }
    }
}
