/*
 * Business interface, backed by UserBL, for WpfUser accounts. It validates credentials, creates,
 * deletes and looks up users by name or ID, changes passwords, stops and starts accounts, and sets
 * the remark, role schema and plate.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;

namespace FendaVan.WebPluginFramework
{
    [BusinessInterface(typeof(UserBL))]
    public interface IUserBL
    {
        WpfUser ValidUser(string userName, string pwd);
        
        [LogicName("新建")]
        WpfUser Create(string userName, string pwd, string remark);
        /// <summary>
        /// Takes the password as raw bytes, unlike the string overloads; WpfUser keeps Password in
        /// a non-null 16-byte binary column.
        /// </summary>
        WpfUser Create(string userName, byte[] pwdRaw, string roleSchema, string remark);
        
        void Delete(WpfUser user);

        WpfUser Get(string userName);
        WpfUser GetByID(long userID);

        [LogicName("设置密码")]
        void ChangePassword_Admin(WpfUser user, string newPwd);
        [LogicName("修改密码")]
        void ChangePassword(WpfUser user, string newPwd, string oldPwd);

        [LogicName("停用")]
        void Stop(WpfUser user);
        [LogicName("启用")]
        void Start(WpfUser user);

        bool Exist(string userName);
        void SetRemark(WpfUser user, string remark);
        [LogicName("改变用户类型")]
        void SetRoleSchema(WpfUser user, string roleSchema);

        [LogicName("新建")]
        WpfUser Create(string name, string pwd, string roleSchema, string remark);


        /// <summary>
        /// Maps names to IDs in bulk; the two members after it list every user ID and every user
        /// name.
        /// </summary>
        long[] GetIDsByNames(string[] userNames);
        long[] GetUserIDs();
        string[] GetUserNames();

        [LogicName("改变板块")]
        void SetPlate(WpfUser user, long plateID);
        
    }
}
