/*
 * Stores file attachments and links them to bills. InsertAttachment stamps an attachment, hands it
 * to the storage adapter and adds it to the session, and Insert then records a DmoAttachment row
 * tying it to a bill type and ID. Deleting a link removes the link row first and then the
 * attachment. The storage adapter is one lazily created instance shared by all instances of this
 * class.
 */
using System;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.Utils.Configuration;

namespace QUASALIA.B3Frameworks.BL
{
    public class DmoAttachmentBL : BusinessClass,IDmoAttachmentBL
    {
        public Attachment LoadAttachment(Guid attachmentID)
        {
            return (Attachment)Session.Load(new DmoIdentity(typeof(Attachment), attachmentID));
        }

        /// <summary>
        /// IsExternal and ExternalStorageType come from the shared adapter; the storage type is
        /// only set when the adapter reports external storage.
        /// </summary>
        public void Insert(short billType, long billID, Attachment attachment)
        {
            InsertAttachment(attachment);
            attachment.IsExternal = StorageAdatper.IsExternal;
            if (attachment.IsExternal)
            {
                attachment.ExternalStorageType = StorageAdatper.ExternalStorageType;
            }

            DmoAttachment dmoattachment = new DmoAttachment();
            dmoattachment.DmoTypeID = billType;
            dmoattachment.DmoID = billID;
            dmoattachment.Attachment_ID=attachment.ID;
            Session.AddNew(dmoattachment);
        }
        
        /// <summary>
        /// An empty ID is replaced before saving, so the storage adapter and the later
        /// DmoAttachment link both see the final ID.
        /// </summary>
        public void InsertAttachment(Attachment attachment)
        {
            attachment.CreateUser_ID = BLContext.User.ID;
            attachment.CreateTime = BLContext.Now;

            if (attachment.ID == Guid.Empty)
            {
                attachment.ID = Guid.NewGuid();
            }
            
            StorageAdatper.Save(attachment);

            Session.AddNew(attachment);
        }

        /// <summary>
        /// The load matches both the ID and IsExternal = true, so only external attachments are
        /// found and have their stored content removed through the adapter. Otherwise a new
        /// Attachment carrying just the ID is passed to Session.Delete to remove the row without
        /// loading it.
        /// </summary>
        public void DeleteAttachment(Guid attachmentID)
        {
            PropertyHash parameterMap = new PropertyHash(2);
            parameterMap.Add(Attachment_Fields.ID, attachmentID);
            parameterMap.Add(Attachment_Fields.IsExternal, true);
            Attachment attachment = (Attachment)Session.Load(new DmoIdentity(typeof(Attachment), parameterMap));
            if (attachment != null)
            {
                if (StorageAdatper != null)
                {
                    StorageAdatper.Delete(attachment);
                }
                Session.Delete(attachment);
            }
            else
            {
                Attachment attachment2 = new Attachment();
                attachment2.ID = attachmentID;
                this.Session.Delete(attachment2);
            }
        }

        /// <summary>
        /// All three keys must match, so a link ID belonging to another bill is treated as missing
        /// and throws.
        /// </summary>
        public void DeleteDmoAttachment(short mDmoTypeID , long dmoID ,long dmoAttachmentID)
        {
            DmoAttachment dmoAttachment = InnerBLUtil.GetSingleDmo<DmoAttachment>(
              this.Session,
              new Tuple<string, object>(DmoAttachment_Fields.DmoTypeID, mDmoTypeID),
              new Tuple<string, object>(DmoAttachment_Fields.DmoID, dmoID),
              new Tuple<string, object>(DmoAttachment_Fields.ID,dmoAttachmentID));
            if (dmoAttachment == null) 
                throw new Exception("你要删除的对象已不存在");
            Session.Delete(dmoAttachment);
            Guid AttachmentID = dmoAttachment.Attachment_ID;
            DeleteAttachment(AttachmentID);
        }

        #region 附件外部存储适配器

        internal static IAttachementExternalStorageAdapter StorageAdatper
        {
            get { return mStorageAdapter.Value; }
        }
        /// <summary>
        /// 取得附件后端存储适配器, 具体存储适配器请参考<see cref="QUASALIA.B3Frameworks.ExtenalStorages.StorageCenter"/>
        /// </summary>
        private static Lazy<IAttachementExternalStorageAdapter> mStorageAdapter = new Lazy<IAttachementExternalStorageAdapter>(
            () => ExtenalStorages.StorageCenter.CreateDefaultAdapter());

        #endregion 附件外部存储适配器
    }
}
