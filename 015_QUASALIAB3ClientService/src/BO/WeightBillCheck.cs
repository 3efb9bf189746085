/*
 * Records, per ID, who created a check row and whether it has been marked synced. Insert writes a
 * new row in its own read-committed session, unless a row with that ID already exists. SetSynced
 * later sets Sync to true through a bulk update keyed on B3ID. Unlike the other records here, it
 * names no base class and declares its own ID.
 */
using System;
using QUASALIA.B3Frameworks.BO;
using System.
Linq;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using System.Data;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace QUASALIA.B3ClientService.BO
{
    [Serializable]
    [BOClass]
	public class WeightBillCheck
	{
		private long gc;
		private long? gd;//对应中间单id
		private string ge;//是谁创建的，就推动谁
		private bool gf;//是否已同步到服务器
		private DateTime gg;//同步时间


		public long ID
		{
			get { return gc; }
			set { gc = value; }
		}

        /// <summary>
        /// 对应中间单的ID
        /// </summary>
        [ReferenceTo(typeof(WeightBill), "B3ID")]
        [Join("ID", "ID")]
        public long? B3ID
        {
            get { return gd; }
            set { gd = value; }
        }

		/// <summary>
		/// 客户端新增时写的登录名
		/// </summary>
		public string Creator
		{
			get { return ge; }
			set { ge = value; }
		}

		public bool Sync
		{
			get { return gf; }
			set { gf = value; }
		}


		public DateTime ModifyTime
		{
			get { return gg; }
			set { gg = value; }
		}

        /// <summary>
        /// A duplicate id returns silently without updating anything, so the first Creator and
        /// ModifyTime are kept. Only ID, Creator and ModifyTime are set here. B3ID stays null and
        /// Sync stays false.
        /// </summary>
        public static void Insert(long id, string creator)
        {
            if (Exist(id))
                return;
            WeightBillCheck info = new WeightBillCheck();
            info.ID = id;
            info.Creator = creator;
            info.ModifyTime = DateTime.Now;
            using (var session = Dmo.NewSession(0, SessionBehaviors.Default, IsolationLevel.ReadCommitted))
            {
                session.Insert(info);
                session.Commit();
            }
        }

        /// <summary>
        /// Tests the ID column, the same key that Insert assigns, so a row from any creator counts
        /// as existing.
        /// </summary>
        static bool Exist(long id)
        {
            DQueryDom dom = new DQueryDom(new JoinAlias(typeof(WeightBillCheck)));
            dom.Where.Conditions.Add(DQCondition.EQ("ID", id));
            return dom.EExists();
        }

        /// <summary>
        /// 更改同步状态
        /// </summary>
        /// <param name="b3ID"></param>
        public static void SetSynced(long b3ID)
        {
            var dom = new DQUpdateDom(typeof(WeightBillCheck));
            dom.Columns.Add(new DQUpdateColumn("Sync", true));
            // Matches on B3ID, not ID, so every row that points to that bill is marked. Rows whose
            // B3ID is still null, as Insert leaves them, are never matched. ModifyTime is left
            // unchanged.
            dom.Where.Conditions.Add(DQCondition.EQ("B3ID", b3ID));
            dom.EExecute();
        }

		public WeightBillCheck()
		{
			
		}
	}
}
