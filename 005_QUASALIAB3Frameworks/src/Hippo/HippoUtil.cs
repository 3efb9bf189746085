/*
 * Registers the Hippo client models for the notice list, the notice view and the basic-profile
 * form. Each model points to HippoRpc methods by path. The list model opens notices in the view
 * model, and its item-format placeholders use the column names that QueryMyNotice selects.
 */
using Forks.EnterpriseServices.JsonRpc;
using Quasalia.Hippo;

namespace QUASALIA.B3Frameworks.Hippo
{
    public class HippoUtil
    {
        public static void RegisterNoticeListModel()
        {
            // In ItemFormat, each [Name] placeholder must match a column selected by
            // QueryMyNotice, or that slot has nothing to show.
            ListModel listModel = new ListModel
            {
                ActionBar = "Option",
                ItemFormat = "标题：[Title] 已读:[Read]\n创建人:[CreateUser_Name] 时间:[CreateTime]\n审核人:[CheckUser_Name] 时间:[CheckTime]",
                OpeningView = "/MainSystem/B3Frameworks/Hippo/MyNoticeViewModel",
                OpeningViewType = "form",
                QueryFields = new[] { new FieldDesc {
            // "Read" matches the property on MessageQueryObject, which is the object named by
            // QueryObject.
            Name = "Read",
            Title = "已读"
         } },
                QueryObject = "/MainSystem/B3Frameworks/Hippo/MessageQueryObject",
                QueryRpc = "/MainSystem/B3Frameworks/Hippo/HippoRpc/QueryMyNotice",
                Title = "我的通知"
            };
            // The path registered here is the key the client uses to request this list model.
            Quasalia.Hippo.ListModel.Register("/MainSystem/B3Frameworks/Hippo/MyNoticeListModel", listModel, false);
        }

        public static void RegisterNoticeViewModel()
        {
            // ActionRpc points to ViewMyNotice, which supports only the "Load" action, so this
            // form is read-only and both fields use label widgets.
            FormModel fm = new FormModel
            {
                MainObject = "/MainSystem/B3Frameworks/BO/Notice",
                Title = "我的通知",
                ActionRpc = "/MainSystem/B3Frameworks/Hippo/HippoRpc/ViewMyNotice",
                DisplayFields = new[] { new FieldDesc { 
            Name= "Title",
            Title="标题",
            Widget = "label"
         }, new FieldDesc { 
            Name= "Text",
            Title="内容",
            Widget = "label"
         } }
            };
            Quasalia.Hippo.FormModel.Register("/MainSystem/B3Frameworks/Hippo/MyNoticeViewModel", fm, false);
        }

        public static void RegisterUserBasicProfileModel()
        {
            // Each field name must match a property of UserBasicProfile. The "Save" action bar
            // sends the "Save" action to UserBasicProfileAction.
            FormModel fm = new FormModel
            {
                MainObject = "/MainSystem/B3Frameworks/BO/UserBasicProfile",
                Title = "个人信息",
                ActionRpc = "/MainSystem/B3Frameworks/Hippo/HippoRpc/UserBasicProfileAction",
                DisplayFields = new[] { new FieldDesc { 
            Name = "FullName",
            Title = "姓名"
         }, new FieldDesc { 
            Name = "Email",
            Title = "邮箱"
         }, new FieldDesc { 
            Name = "Mobile",
            Title = "手机号码"
         }, new FieldDesc { 
            Name = "Telephone",
            Title = "电话号码"
         }, new FieldDesc { 
            Name = "QQ",
            Title = "QQ帐号"
         }, new FieldDesc { 
            Name = "WeChatEntUserID",
            Title = "微信企业号员工帐号"
         }, new FieldDesc { 
            Name = "MSN",
            Title = "MSN帐号"
         }, new FieldDesc { 
            Name = "GTalk",
            Title = "GTalk帐号"
         }, new FieldDesc { 
            Name = "Job",
            Title = "岗位"
         } },
                ActionBar = "Save"
            };
            Quasalia.Hippo.FormModel.Register("/MainSystem/B3Frameworks/Hippo/UserBasicProfileModel", fm, false);
        }
    }

    /// <summary>
    /// 框架层对所有查询的通用实体
    /// </summary>
    [RpcObject]
    public class MessageQueryObject
    {
        /// <summary>
        /// Nullable, so the client can leave the read-state filter unset.
        /// </summary>
        public bool? Read { get; set; }
    }
}
