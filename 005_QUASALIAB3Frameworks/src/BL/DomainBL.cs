/*
 * Manages Domain records. Inserts and updates are held to an ID no greater than 64, and the
 * minimal property set also carries UsingSystemNames. Managers are added or removed as
 * Domain_Manager rows. Adding a manager first makes sure the user has a DomainUser row for the
 * domain, then refuses a duplicate manager row. Both adding and removing clear the user's role
 * cache afterwards, so later role lookups see the change.
 */
using System;
using System.Collections.Generic;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.Utils;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    /// <summary>
    /// 板块处理
    /// </summary>
    public class DomainBL : BaseInfoBL<Domain>, IDomainBL
    {
        protected override void doInsert(Domain dmo)
        {
            base.doInsert(dmo);
            // The check comes after the base insert so it tests the ID the dmo holds once inserted
            // and Session.Go() has run.
            verifyDomainID(dmo);
        }

        private void verifyDomainID(Domain dmo)
        {
            Session.Go();
            // The limit is inclusive: an ID of 64 passes, and 65 throws.
            if (dmo.ID > 64) 
            {
                throw new Exception("板块的ID号不能大于64");
            }
        }

        protected override void doUpdate(Domain dmo)
        {
            verifyDomainID(dmo);
            base.doUpdate(dmo);
        }

        protected override List<string> MinDmoProperties
        {
            get
            {
                // Extends the base list rather than replacing it, so every base minimal property
                // is still included.
                List<string> strs = base.MinDmoProperties;
                strs.Add("UsingSystemNames");
                return strs;
            }
        }

        public void AddManager(Domain dmo, long userID)
        {
            var userBL = BIFactory.Create<IDomainUserBL>(this);
            // Reuses an existing DomainUser for this domain and user, and inserts one only when
            // LoadByUser returns null.
            var du = userBL.LoadByUser(dmo.ID, userID);
            if (du == null)
            {
                du = new DomainUser
                {
                    Domain_ID = dmo.ID,
                    User_ID = userID
                };
                userBL.Insert(du);
            }
            var dm = new Domain_Manager
            {
                Domain_ID = dmo.ID,
                User_ID = userID
            };

            // Duplicates are matched on Domain_ID and User_ID together, so the same user may
            // manage other domains.
            if (InnerBLUtil.ExistsDmo(this.Session, dm, "Domain_ID", "User_ID"))
            {
                throw new ApplicationException("你要添加的用户已经是此板块的管理员  ");
            }
            //保存当前对象的数据到数据库。
            Session.Insert(dm);

            DomainUserUtil.ClearRoleCacheByUser(this.Session, userID);
        }

        public void RemoveManager(Domain Dmo, long userID)
        {
            // Deletes every Domain_Manager row matching both the domain and the user. The
            // DomainUser row created by AddManager is left in place.
            var dqd = new DQDeleteDom(typeof(Domain_Manager));
            (dqd.Where as DQGroupCondition).Conditions.Add(
                DQCondition.EQ("Domain_ID", Dmo.ID));
            (dqd.Where as DQGroupCondition).Conditions.Add(
                DQCondition.EQ("User_ID", userID));
            Session.ExecuteNonQuery(dqd);

            DomainUserUtil.ClearRoleCacheByUser(this.Session, userID);
        }
    }
}
