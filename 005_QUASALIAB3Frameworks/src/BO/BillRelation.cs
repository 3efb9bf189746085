/*
 * Records a link from one bill to another as a persisted row. The row holds a source pair (a short
 * type ID and a long bill ID), a target pair of the same shape, and a link time. Each property
 * only reads and writes its own backing field, with no checks. Any combination is therefore stored
 * exactly as given, including zero IDs or a source equal to the target. Base supplies whatever
 * else the row carries, and the class-level attributes declare the index over the type and bill ID
 * columns.
 */
using System;

namespace QUASALIA.B3Frameworks.BO
{
    using Forks.EnterpriseServices;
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

        /// <summary>
        /// The index declarations list each type ID column at position 0 and its bill ID column at
        /// position 1, so the type comes before the ID within the index.
        /// </summary>
        [LogicName("单据关联")]
    [DBIndex("IDX_B3Frameworks_BillRelation_Source", "SourceBillTypeID", false, 0)]
    [DBIndex("IDX_B3Frameworks_BillRelation_Source", "SourceBillID", false, 1)]
    [DBIndexType("IDX_B3Frameworks_BillRelation_Source", IndexType.Clustered)]
    [DBIndex("IDX_B3Frameworks_BillRelation_Source", "TargetBillTypeID", false, 0)]
    [DBIndex("IDX_B3Frameworks_BillRelation_Source", "TargetBillID", false, 1)]

    public class BillRelation:Base
    {
        private short mSourceBillTypeID;

        private long mSourceBillID;

        /// <summary>
        /// mTime starts at DateTime's default value (midnight, 0001-01-01) and nothing in this
        /// class stamps it, so the caller must set Time for it to mean anything.
        /// </summary>
        private System.DateTime mTime;

        private short mTargetBillTypeID;

        private long mTargetBillID;

        /// <summary>
        /// Read together with SourceBillID: the same bill ID under two different type IDs names two
        /// different source bills.
        /// </summary>
        public short SourceBillTypeID
        {
            get
            {
                return mSourceBillTypeID;
            }

            set
            {
                mSourceBillTypeID = value;
            }
        }

        public long SourceBillID
        {
            get
            {
                return mSourceBillID;
            }

            set
            {
                mSourceBillID = value;
            }
        }

                        [LogicName("关联时间")]
        public System.DateTime Time
        {
            get
            {
                return mTime;
            }

            set
            {
                mTime = value;
            }
        }

        /// <summary>
        /// Paired with TargetBillID the same way the source pair is, and likewise unchecked, so a
        /// target of type 0 and ID 0 is stored as given.
        /// </summary>
        public short TargetBillTypeID
        {
            get
            {
                return mTargetBillTypeID;
            }

            set
            {
                mTargetBillTypeID = value;
            }
        }

        public long TargetBillID
        {
            get
            {
                return mTargetBillID;
            }

            set
            {
                mTargetBillID = value;
            }
        }
    }
}
