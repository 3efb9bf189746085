/*
 * Persistent record of one operation on an entity: who performed it, when, from which IP address,
 * on which entity, which operation, and whether it succeeded. It maps to the table
 * WPF_OperationLog with an identity key ID. User and User_Domain are read from WpfUser by joining
 * UserID to its ID, giving that user's Name and Domain. The two DBIndex attributes share one index
 * name, with Entity at position 0 and EntityID at position 1.
 */
using System;
using System.Data;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace FendaVan.WebPluginFramework
{
    [Serializable]
    [Forks.EnterpriseServices.LogicName("操作日志")]
    [DBIndex("IDX_WPF_OperationLog_Entity", "EntityID", true, 1)]
    [DFClass]
    [KeyField("ID", KeyGenType.Identity)]
    [DBIndex("IDX_WPF_OperationLog_Entity", "Entity", false, 0)]
    [BOClass]
    [MapToTable("WPF_OperationLog")]
    public class OperationLog
    {
        [Join("UserID", "ID")]
        [ReferenceTo(typeof(WpfUser), "Domain")]
        public string User_Domain
        {
            get;
            set;
        }
        private long mID;
        public OperationLog() { }
        /// <summary>
        /// Sets every stored field except ID, which the database assigns, and except the joined
        /// user name and domain.
        /// </summary>
        public OperationLog(long userID, DateTime when, string ip, string entityName, string operateName, long entityID, bool success)
        {
            this.mUserID = userID;
            this.mTime = when;
            this.mIPAddress = ip;
            this.mEntity = entityName;
            this.mEntityID = entityID;
            this.mSuccess = success;
            this.mOperate = operateName;
        }

        [DbColumn(AllowNull = false)]
        public long UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        [Join("UserID", "ID")]
        [ReferenceTo(typeof(WpfUser), "Name")]
        public string User
        {
            get { return mUser; }
            set { mUser = value; }
        }

        [DbColumn(AllowNull = false, DbType = SqlDbType.DateTime)]
        public DateTime Time
        {
            get { return mTime; }
            set { mTime = value; }
        }

        [DbColumn(AllowNull = false, DbType = SqlDbType.VarChar, Length = 20)]
        public string IPAddress
        {
            get { return mIPAddress; }
            set { mIPAddress = value; }
        }

        /// <summary>
        /// Entity and Operate are each capped at 50 characters and may not be null.
        /// </summary>
        [DbColumn(AllowNull = false, Length = 50)]
        public string Entity
        {
            get { return mEntity; }
            set { mEntity = value; }
        }

        [DbColumn(AllowNull = false, Length = 50)]
        public string Operate
        {
            get { return mOperate; }
            set { mOperate = value; }
        }

        [DbColumn(AllowNull = false)]
        public long EntityID
        {
            get { return mEntityID; }
            set { mEntityID = value; }
        }

        /// <summary>
        /// Shown through this formatter as one of two fixed labels rather than as true or false.
        /// </summary>
        [DFBoolDisplayFormatter("成功", "失败")]
        public bool Success
        {
            get { return mSuccess; }
            set { mSuccess = value; }
        }

        #region Fields
        /// <summary>
        /// Has no setter. The value comes from the identity column when a row is loaded.
        /// </summary>
        public long ID { get { return mID; } }
        private long mUserID;
        private string mUser;
        private DateTime mTime;
        private string mIPAddress;
        private string mEntity;
        private string mOperate;
        private long mEntityID;
        private bool mSuccess;
        #endregion
    }
}
