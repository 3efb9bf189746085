/*
 * Manages the current user's avatar, stored as one row whose ID is the user's own ID and which
 * points at an attachment. Upload loads or creates that row, removes any earlier attachment,
 * inserts the new attachment and saves the row with the new attachment ID. GetCurAttachmentID
 * reads the same row to report the attachment ID. All lookups use BLContext.User.ID, so each call
 * only touches the caller's own avatar.
 */
using System;
using FendaVan.WebPluginFramework;
using System.Web.Script.Serialization;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.DomainObjects2;
using System.IO;
using Newtonsoft.Json;

namespace QUASALIA.B3Frameworks.BL
{
    public class UserAvatarBL : BusinessClass, IUserAvatarBL
    {
        /// <summary>
        /// 上传头像
        /// </summary>
        /// <param name="attachment"></param>
        public void Upload(Attachment attachment)
        {
            UserAvatar avatar = Load();
            if (avatar == null)
            {
                // The avatar row shares its key with the user, so each user has at most one avatar
                // row.
                avatar = new UserAvatar() { ID = BLContext.User.ID };
            }

            IDmoAttachmentBL attachmentBL = BIFactory.Create<IDmoAttachmentBL>(this);
            // The previous attachment is deleted before the new one is inserted, so replacing an
            // avatar does not keep the old file record.
            if (avatar.Attachment_ID.HasValue)
            {
                attachmentBL.DeleteAttachment(avatar.Attachment_ID.Value);
            }

            attachmentBL.InsertAttachment(attachment);
            // attachment.ID is read only after InsertAttachment has run on the same object.
            avatar.Attachment_ID = attachment.ID;
            // Covers both the row created above and a row that was loaded.
            this.Session.AddUpdateOrInsert(avatar);
        }

        /// <summary>
        /// 加载我的头像
        /// </summary>
        /// <returns></returns>
        private UserAvatar Load()
        {
            return this.Session.GetSingleDmo<UserAvatar>(new Tuple<string, object>("ID", BLContext.User.ID));
        }

        /// <summary>
        /// 当前用户头像附件ID(如果没有就返回null)
        /// </summary>
        /// <returns></returns>
        public Guid? GetCurAttachmentID()
        {
            var userAvatar = this.Session.GetSingleDmo<UserAvatar>(new Tuple<string, object>("ID", BLContext.User.ID));
            // Gives null both when the user has no avatar row and, through Attachment_ID, when the
            // row holds no attachment.
            if(userAvatar == null)
            {
                return null;
            }
            return userAvatar.Attachment_ID;
        }
    }
}
