/*
 * Links a domain user to an organization as a pair of long IDs that together form the key, so each
 * user-organization pairing is one row. Neither KeyField names a generation type. The clustered
 * index on DomainUser_ID keeps one user's organizations together. Both properties are plain field
 * wrappers that start at 0.
 */
using System;

namespace QUASALIA.B3Frameworks.BO
{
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

        [KeyField("DomainUser_ID")]
    [KeyField("Organization_ID")]
    [DFClass]
    [BOClass]
    [DBIndex("IDX_B3Frameworks_DomainUser_Rel_Organization_Clustered", "DomainUser_ID", false, 0)]
    [DBIndexType("IDX_B3Frameworks_DomainUser_Rel_Organization_Clustered", IndexType.Clustered)]
    [Serializable]
    public class DomainUser_Rel_Organization
    {
        private long mDomainUser_ID;

        private long mOrganization_ID;

        /// <summary>
        /// Both IDs should be set before saving, because a row left at 0 and 0 still forms a valid
        /// key pair.
        /// </summary>
        public long DomainUser_ID
        {
            get
            {
                return mDomainUser_ID;
            }

            set
            {
                mDomainUser_ID = value;
            }
        }

        public long Organization_ID
        {
            get
            {
                return mOrganization_ID;
            }

            set
            {
                mOrganization_ID = value;
            }
        }
    }
}
