/*
 * Places one menu entry on a desktop. Each row pairs a desktop's long ID with a menu identity
 * string, and that pair is the assigned key. A given menu identity can therefore appear only once
 * per desktop. Name and MenuIdentity are declared as non-null columns, and Index is a long whose
 * column default is 0. The clustered index is on Desktop_ID alone, which keeps one desktop's icons
 * together. The properties only store and return their fields.
 */
using System;

namespace QUASALIA.B3Frameworks.BO
{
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
using Quasalia.Hippo;

#pragma warning disable CS1591
#pragma warning disable CA1577
#pragma warning disable CA1591
#pragma warning disable CA1063
#pragma warning disable 0108
#pragma warning disable 0109

        [Serializable]
    [DFClass]
    [KeyField("Desktop_ID", KeyGenType.assigned)]
    [KeyField("MenuIdentity", KeyGenType.assigned)]
    [BOClass]
    [DBIndexType("IDX_IDX_B3Frameworks_DesktopIcon_Clustered", IndexType.Clustered)]
    [DBIndex("IDX_IDX_B3Frameworks_DesktopIcon_Clustered", "Desktop_ID", false, 0)]

    public class DesktopIcon
    {
        private string mName;

        private long mDesktop_ID;

        private string mMenuIdentity;

        private long mIndex;

        /// <summary>
        /// The column forbids null, but an empty string is not excluded anywhere in this class.
        /// </summary>
        [DbColumn(AllowNull=false)]
        public string Name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }

        public long Desktop_ID
        {
            get
            {
                return mDesktop_ID;
            }

            set
            {
                mDesktop_ID = value;
            }
        }

        /// <summary>
        /// MenuIdentity is half of the key and a non-null column, so it has to be set before the
        /// row is saved.
        /// </summary>
        [DbColumn(AllowNull=false)]
        public string MenuIdentity
        {
            get
            {
                return mMenuIdentity;
            }

            set
            {
                mMenuIdentity = value;
            }
        }

        /// <summary>
        /// Both the column default and the field's initial value are 0, so icons never given a
        /// position all share Index 0.
        /// </summary>
        [DbColumn(DefaultValue = 0)]
        public long Index
        {
            get
            {
                return mIndex;
            }

            set
            {
                mIndex = value;
            }
        }
    }
}
