/*
 * Stores a device's authentication ticket, keyed by device type, device number and user ID, and
 * turns a ticket back into a logged-in user. Insert stamps the creation and activity times and
 * saves the record in its own transaction. TryGetAndCheckIn looks up the ticket and loads the
 * owning user by User_ID. It then tags that user with the ticket as a Guid, refreshes the activity
 * time and registers the user with Global.EasyAuth. It returns false when either lookup finds
 * nothing.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.SqlDoms;
using System.ServiceModel;
namespace Quasalia.MainSystem.BO
{
    /// <summary>
    /// The key spans three fields, so one user holds one record per device, while Ticket is
    /// separately declared unique across all rows.
    /// </summary>
    [FendaVan.WebPluginFramework.BOClass]
    [Forks.EnterpriseServices.DataForm.DFClass]
    [LogicName("设备鉴权")]
    [KeyField("DeviceType",KeyGenType.Client)]
    [KeyField("DeviceNumber", KeyGenType.Client)]
    [KeyField("User_ID",KeyGenType.Client)]
    [Serializable]
    public class DeviceAuthentication
    {
        /// <summary>
        /// 客户端名称
        /// </summary>
        [LogicName("名称")]
        public string Name { get; set; }
        /// <summary>
        /// 客户端地址
        /// </summary>
        [LogicName("客户端地址")]
        public string ClientIP { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        [LogicName("设备类型")]
        [DbColumn(AllowNull = false)]
        public string DeviceType { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        [LogicName("设备号")]
        [DbColumn(AllowNull = false)]
        public string DeviceNumber { get; set; }
        /// <summary>
        /// 设备鉴权码
        /// </summary>
        [LogicName("身份")]
        [DbColumn(AllowNull = false,Unique=true)]
        public string Ticket { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [LogicName("创建时间")]
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 最后操作时间
        /// </summary>
        [LogicName("最后活动时间")]
        public DateTime TouchTime { get; set; }
        /// <summary>
        /// 登录用户ID
        /// </summary>
        [LogicName("用户ID")]
        public long User_ID { get; set; }
        /// <summary>
        /// 登录用户名
        /// </summary>
        [LogicName("用户名")]
        [JoinAttribute("User_ID", "ID")]
        [ReferenceTo(typeof(WpfUser), "Name")]
        public string User_Name { get; set; }

        /// <summary>
        /// 将自己插入到数据库，仅限服务器端调用。
        /// </summary>
        internal void Insert()
        {
            using (var trans = new TransactionContext())
            {
                // Both timestamps come from the same BLContext.Now read, so a fresh record starts
                // with TouchTime equal to CreateTime.
                CreateTime = TouchTime = BLContext.Now;
                trans.Session.Insert(this);
                trans.Commit();
            }
        }

        public static bool TryGetAndCheckIn(string ticket, out FendaVan.WebPluginFramework.WpfUser user)
        {
            // user stays null on every false return.
            user = null;
            DmoQuery dmoQuery;
            dmoQuery = new DmoQuery(typeof(DeviceAuthentication));
            dmoQuery.Where.Conditions.Add(DQCondition.EQ("Ticket", ticket));
            dmoQuery.Range = SelectRange.Top(1);
            var u = dmoQuery.EExecuteScalar<DeviceAuthentication>();
            
            if (u == null)
                return false;
            
            var blUser = BIFactory.Create<IUserBL>();
                user = blUser.GetByID(u.User_ID);
            if (user == null)
            {
                return false;
            }
            else
            {
                // A ticket that is not a valid Guid string makes this constructor throw instead of
                // returning false.
                user.UserTag = new Guid( ticket);
                u.Touch();
                Global.EasyAuth.Add(user);
                return true;
            }
        }

        private void Touch()
        {
            // Takes the time from DateTime.Now rather than BLContext.Now, and saves the update in
            // its own committed transaction.
            this.TouchTime = DateTime.Now;
            using (TransactionContext tran = new TransactionContext())
            {
                tran.Session.Update(this);
                tran.Commit();
            }
        }
    }

}
