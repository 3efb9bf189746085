/*
 * Attaches a stored file to a domain object. DmoTypeID and DmoID name the owning object, and
 * Attachment_ID names the file by Guid. The clustered index orders rows by type and then by ID, so
 * all attachments of one object sit together. Attachment_FileName and Attachment_ContentType are
 * not computed by this class. Their Join and ReferenceTo attributes tie them through Attachment_ID
 * to Attachment's FileName and ContentType, and their setters only store what they are given.
 * Entity supplies the rest of the row.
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

        [DFClass]
    [DBIndex("IDX_B3Frameworks_DmoAttachment_Clustered", "DmoTypeID", false, 0)]
    [DBIndex("IDX_B3Frameworks_DmoAttachment_Clustered", "DmoID", false, 1)]
    [DBIndexType("IDX_B3Frameworks_DmoAttachment_Clustered", IndexType.Clustered)]
    [Serializable]

    public class DmoAttachment:Entity
    {
        private short mDmoTypeID;

        private long mDmoID;

        private System.Guid mAttachment_ID;

        private string mAttachment_FileName;

        private string mAttachment_ContentType;

        /// <summary>
        /// Meaningful only together with DmoID: the same DmoID under two type IDs names two
        /// different owners.
        /// </summary>
        [DmoTypeIDFormat]
        public short DmoTypeID
        {
            get
            {
                return mDmoTypeID;
            }

            set
            {
                mDmoTypeID = value;
            }
        }

        [LogicName("标识")]
        public long DmoID
        {
            get
            {
                return mDmoID;
            }

            set
            {
                mDmoID = value;
            }
        }

        /// <summary>
        /// Starts as Guid.Empty until assigned; this is the key the two joined file properties
        /// below are declared to follow.
        /// </summary>
        public System.Guid Attachment_ID
        {
            get
            {
                return mAttachment_ID;
            }

            set
            {
                mAttachment_ID = value;
            }
        }

                /// <summary>
                /// Changing Attachment_ID does not touch this value, because the Attachment_ID
                /// setter only stores the Guid, so a previously loaded file name stays until
                /// reloaded or set.
                /// </summary>
                [Join("Attachment_ID", "ID")]
        [ReferenceTo(typeof(Attachment),"FileName")]
        [LogicName("文件名")]
        public string Attachment_FileName
        {
            get
            {
                return mAttachment_FileName;
            }

            set
            {
                mAttachment_FileName = value;
            }
        }

                [Join("Attachment_ID", "ID")]
        [ReferenceTo(typeof(Attachment),"ContentType")]
        public string Attachment_ContentType
        {
            get
            {
                return mAttachment_ContentType;
            }

            set
            {
                mAttachment_ContentType = value;
            }
        }
    }
}
