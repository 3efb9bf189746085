/*
 * Assigns a domain user to a user group. The key is the pair DomainUser_ID and DomainUserGroup_ID,
 * so a given user is in a given group once. Only DomainUser_ID is marked KeyGenType.assigned, and
 * the KeyField on DomainUserGroup_ID names no generation type. The clustered index on
 * DomainUser_ID keeps one user's memberships together. DomainUserGroup_Name is declared to follow
 * the group ID to DomainUserGroup's Name.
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

        [DFClass]
    [KeyField("DomainUser_ID", KeyGenType.assigned)]
    [KeyField("DomainUserGroup_ID")]
    [DBIndex("IDX_B3Frameworks_DomainUserGroupRelation_Clustered", "DomainUser_ID", false, 0)]
    [DBIndexType("IDX_B3Frameworks_DomainUserGroupRelation_Clustered", IndexType.Clustered)]
    [BOClass]
    [Serializable]
    public class DomainUserGroupRelation
    {
        private long mDomainUser_ID;

        private long mDomainUserGroup_ID;

        private string mDomainUserGroup_Name;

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

        public long DomainUserGroup_ID
        {
            get
            {
                return mDomainUserGroup_ID;
            }

            set
            {
                mDomainUserGroup_ID = value;
            }
        }

        /// <summary>
        /// Tied to DomainUserGroup through DomainUserGroup_ID. Setting DomainUserGroup_ID does not
        /// refresh this name, because that setter only stores the ID.
        /// </summary>
        [ReferenceTo(typeof(DomainUserGroup),"Name")]
        [Join("DomainUserGroup_ID", "ID")]
        public string DomainUserGroup_Name
        {
            get
            {
                return mDomainUserGroup_Name;
            }

            set
            {
                mDomainUserGroup_Name = value;
            }
        }
    }
}
