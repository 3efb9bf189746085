/*
 * Holds a user's personal contact details and keeps the mobile-number login table in line with
 * them on save. If the option is on and a number is given, BeforeSave claims the mobile number for
 * BLContext.User, or refuses it when another user already holds it. If the option is off or no
 * number is given, it removes that user's mobile logins.
 */
using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [LogicName("个人信息")]
    [UnitedConfigIgnored]
    public class UserBasicProfile : UserProfileBase
    {
        /// <summary>
        /// 姓名
        /// </summary>
        [LogicName("姓名")]
        public String FullName { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        [LogicName("邮箱")]
        public String Email { get; set; }

        /// <summary>
        /// 手机号码
        /// </summary>
        [LogicName("手机号码")]
        public String Mobile { get; set; }

        /// <summary>
        /// 电话号码
        /// </summary>
        [LogicName("电话号码")]
        public String Telephone { get; set; }

        /// <summary>
        /// QQ帐号
        /// </summary>
        [LogicName("QQ帐号")]
        public String QQ { get; set; }

        /// <summary>
        /// MSN帐号
        /// </summary>
        [LogicName("MSN帐号")]
        public String MSN { get; set; }

        /// <summary>
        /// GTalk帐号
        /// </summary>
        [LogicName("GTalk帐号")]
        public String GTalk { get; set; }

        /// <summary>
        /// 岗位
        /// </summary>
        [LogicName("岗位")]
        public String Job { get; set; }

        /// <summary>
        /// 企业微信号
        /// </summary>
        [LogicName("企业微信号帐号")]
        public String WeChatEntUserID { get; set; }

        /// <summary>
        /// 允许使用手机号登录
        /// </summary>
        [DbColumn(DefaultValue = false)]
        [LogicName("允许使用手机号登录")]
        public Boolean EnableMobileNumberLogin { get; set; }

        public override void BeforeSave(IDmoContext context)
        {
            // The base save hook runs first, before any login rows are touched.
            base.BeforeSave(context);
            if (EnableMobileNumberLogin && !String.IsNullOrEmpty(Mobile))
            {
                // Looks up the single MobileNumberLogin row whose MobileNumber equals Mobile.
                var item = context.Session.GetSingleDmo<MobileNumberLogin>(
                    new Tuple<String, Object>("MobileNumber", Mobile));
                if (item != null)
                {
                    // The row's owner is compared with BLContext.User.ID; when they match, the
                    // existing row is left as is and nothing is inserted.
                    if (item.User_ID != BLContext.User.ID)
                        throw new Exception(String.Format("用户{0}已经使用此手机号码登录", item.User_Name));
                }
                else
                {
                    item = new MobileNumberLogin()
                    {
                        MobileNumber = Mobile,
                        User_ID = BLContext.User.ID
                    };
                    // Inserted in the same session as the profile save.
                    context.Session.Insert(item);
                }
            }
            else
            {
                // Deletes every MobileNumberLogin row of BLContext.User, so turning the option off
                // or clearing Mobile turns off mobile-number login.
                DQDeleteDom dq = new DQDeleteDom(typeof(MobileNumberLogin));
                dq.Where.Conditions.Add(DQCondition.EQ("User_ID", BLContext.User.ID));
                context.Session.ExecuteNonQuery(dq);
            }
        }
    }
}
