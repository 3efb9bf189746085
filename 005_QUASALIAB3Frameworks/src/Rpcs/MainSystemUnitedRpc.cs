/*
 * Remote calls at /MainSystemUnitedRpc that return customer-service details and manage the current
 * user's avatar. The avatar can be set from a data URL and read back as a viewer link.
 */
using System;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.Ert;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.BL;
using Quasalia.MainSystem.Rpcs;
using FendaVan.WebControls2;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.Rpcs
{
    [ErtPath("/MainSystemUnitedRpc")]
    [Rpc]
    public static class MainSystemUnitedRpc
    {
        [Rpc]
        public static CustomerServiceInfo GetCustomerServiceInfo()
        {
            var userProfile = UserProfileUtil.Load<UserBasicProfile>();
            // Name, mobile and job come from the user's basic profile; Description is always
            // empty.
            var info = new CustomerServiceInfo
                       {
                           Name = userProfile.FullName,
                           Mobile = userProfile.Mobile,
                           CustomerServiceID = FendaVan.WebPluginFramework.FeatureUtil.CustomerServiceID,
                           Description = "",
                           Job = userProfile.Job,
                       };
            return info;
        }

        [Rpc]
        public static string SetAvatarByDataURL(string dataURL)
        {
            Attachment at = new Attachment();
            // Only PNG and JPEG data URLs are accepted, matched by exact, case-sensitive prefix.
            if (dataURL.StartsWith("data:image/png;base64,"))
            {
                at.ContentType = "image/png";
            }
            else if (dataURL.StartsWith("data:image/jpeg;base64,"))
            {
                at.ContentType = "image/jpeg";
            }
            else 
            {
                throw new Exception("只支持格式为image/jpeg,image/png的图片");
            }
            // For data:image/png;base64,iVBO... the marker sits at index 15, so decoding starts at
            // 15 + 7 = 22, right after the comma; malformed Base64 makes Convert throw.
            at.Data = Convert.FromBase64String(dataURL.Substring(dataURL.IndexOf("base64,") + 7));
            var avatarBL = BIFactory.Create<IUserAvatarBL>();
            avatarBL.Upload(at);
            // The returned link is made global and uses the attachment's ID as read after Upload.
            return WpfPageUrl.ToGlobal("~/Tools/ViewAttachment.aspx?ID=" + at.ID);
        }

        [Rpc]
        public static string GetAvatarURL()
        {
            var avatarBL = BIFactory.Create<IUserAvatarBL>();
            var id = avatarBL.GetCurAttachmentID();
            if (!id.HasValue)
            { 
                return null;
            }
            // Unlike SetAvatarByDataURL, this returns the relative path without ToGlobal.
            return "Tools/ViewAttachment.aspx?ID=" + id;
        }
    }
}
