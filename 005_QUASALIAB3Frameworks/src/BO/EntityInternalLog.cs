/*
 * Records one operation on an entity. Each entry holds the entity's short type ID and long ID, the
 * acting user, the client IP and software, the operation and a description. The clustered index
 * orders entries by type and then by ID, so one entity's log stays together. Time is backed by a
 * field initialised to DateTime.Now, so each new instance carries its local creation time unless a
 * caller overwrites it. User_Name is declared to follow User_ID to WpfUser's Name.
 */
using System;

namespace QUASALIA.B3Frameworks.BO
{
    using Forks.EnterpriseServices;
    using System.ComponentModel;
    using Forks.Utils;

    using Forks.EnterpriseServices.DataDictionary;
    using Forks.EnterpriseServices.DomainObjects2;
    using FendaVan.WebPluginFramework;
    using Forks.EnterpriseServices.DataForm;
    using System.Windows.Markup;
    using System.Xml.Serialization;
    using Forks.EnterpriseServices.Messaging;
    using System.Reflection.Emit;
    using System.Web;
    using System.ServiceModel.PeerResolvers;
    using Microsoft.Win32;
    using System.IO.Compression;
    using System.Net.Security;
    using System.Net.Mail;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Collections.Concurrent;

#pragma warning disable CS1591
#pragma warning disable CA1577
#pragma warning disable CA1591
#pragma warning disable CA1063
#pragma warning disable 0108
#pragma warning disable 0109

        [LogicName("实体内部日志")]
    [DBIndex("IDX_B3Frameworks_EntityInternalLog", "EntityTypeID", false, 0)]
    [DBIndex("IDX_B3Frameworks_EntityInternalLog", "EntityID", false, 1)]
    [DBIndexType("IDX_B3Frameworks_EntityInternalLog", IndexType.Clustered)]
    [Serializable]

    public class EntityInternalLog:Base
    {
        private short mEntityTypeID;

        private long mEntityID;


        /// <summary>
        /// A non-nullable long, so every entry carries some user ID, which is 0 if it was never
        /// assigned.
        /// </summary>
        private long mUser_ID;

        private string mUser_Name;

        private string mClientIP;

        private string mClientSoftware;

        private string mOperate;

        private string mDescription;

        /// <summary>
        /// Read only together with EntityID; the same EntityID under another type ID is a different
        /// entity's log.
        /// </summary>
        [LogicName("类型")]
        [DmoTypeIDFormat]
        public short EntityTypeID
        {
            get
            {
                return mEntityTypeID;
            }

            set
            {
                mEntityTypeID = value;
            }
        }

        public long EntityID
        {
            get
            {
                return mEntityID;
            }

            set
            {
                mEntityID = value;
            }
        }

        /// <summary>
        /// Returns mTime, which is declared at the end of the class; its initializer runs during
        /// construction, before any setter can run.
        /// </summary>
        [LogicName("时间")]
        public DateTime Time { get { return mTime; } set { mTime = value; } }

        public long User_ID
        {
            get
            {
                return mUser_ID;
            }

            set
            {
                mUser_ID = value;
            }
        }

                [Join("User_ID", "ID")]
        [ReferenceTo(typeof(WpfUser),"Name")]
        [LogicName("操作人")]
        public string User_Name
        {
            get
            {
                return mUser_Name;
            }

            set
            {
                mUser_Name = value;
            }
        }

        [LogicName("IP地址")]
        public string ClientIP
        {
            get
            {
                return mClientIP;
            }

            set
            {
                mClientIP = value;
            }
        }

        /// <summary>
        /// The column is sized at 600 and Description's at 1000. Neither setter shortens longer
        /// strings, so trimming to fit is left to the caller.
        /// </summary>
        [LogicName("客户端"), DbColumn(Length = 600)]
        public string ClientSoftware
        {
            get
            {
                return mClientSoftware;
            }

            set
            {
                mClientSoftware = value;
            }
        }

        [LogicName("操作")]
        public string Operate
        {
            get
            {
                return mOperate;
            }

            set
            {
                mOperate = value;
            }
        }

                [LogicName("说明"), DbColumn(Length = 1000)]
        public string Description
        {
            get
            {
                return mDescription;
            }

            set
            {
                mDescription = value;
            }
        }

        /// <summary>
        /// DateTime.Now gives local time captured at construction. An entry built early and saved
        /// later keeps the earlier time unless Time is set again.
        /// </summary>
        private System.DateTime mTime = DateTime.Now;
    }
}
