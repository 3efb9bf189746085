/*
 * Holds a summary row for one bill, keyed by the pair of bill type ID and bill ID, both marked
 * KeyGenType.assigned. Alongside the key it keeps an optional time, a summary text, an optional
 * bill state and an integer RowVersion. The bill state is a NamedValue over the 单据状态 template.
 * Every property is a plain field wrapper. Nullable members therefore stay null until set, and
 * RowVersion starts at 0. Nothing in this class advances RowVersion.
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
        /// Both key parts are assigned rather than generated, so BillTypeID and BillID must be set
        /// before saving, and two summaries with the same pair carry the same key.
        /// </summary>
        [KeyField("BillTypeID", KeyGenType.assigned)]
    [KeyField("BillID", KeyGenType.assigned)]
    [BOClass]
    [LogicName("单据摘要")]
    [DFClass]

    public class BillSummary
    {
        private short mBillTypeID;

        private long mBillID;

        private Nullable<System.DateTime> mTime;

        private string mSummary;

        private Nullable<Forks.Utils.NamedValue<QUASALIA.B3Frameworks.BO.NamedValueTemplate.单据状态>> mBillState;

        private int mRowVersion;

        public short BillTypeID
        {
            get
            {
                return mBillTypeID;
            }

            set
            {
                mBillTypeID = value;
            }
        }

        public long BillID
        {
            get
            {
                return mBillID;
            }

            set
            {
                mBillID = value;
            }
        }

                /// <summary>
                /// Time is nullable here, unlike BillRelation.Time, so an unset time reads as null
                /// rather than DateTime's minimum value.
                /// </summary>
                [LogicName("时间")]
        public Nullable<System.DateTime> Time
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

                [LogicName("摘要")]
        public string Summary
        {
            get
            {
                return mSummary;
            }

            set
            {
                mSummary = value;
            }
        }

        /// <summary>
        /// Wrapping NamedValue in Nullable lets null stand for no recorded state, and a present
        /// value carries an entry of the 单据状态 template.
        /// </summary>
        public Nullable<Forks.Utils.NamedValue<QUASALIA.B3Frameworks.BO.NamedValueTemplate.单据状态>> BillState
        {
            get
            {
                return mBillState;
            }

            set
            {
                mBillState = value;
            }
        }

        /// <summary>
        /// RowVersion is only stored and returned here; any comparison against it depends entirely
        /// on code elsewhere that changes it.
        /// </summary>
        public int RowVersion
        {
            get
            {
                return mRowVersion;
            }

            set
            {
                mRowVersion = value;
            }
        }
    }
}
