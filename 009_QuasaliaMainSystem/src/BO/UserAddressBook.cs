/*
 * A data-form business object for one user's address-book entry. It holds contact details (name,
 * email, phone numbers, messaging accounts, job) keyed by ID, and each property carries a Chinese
 * display label.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.BO
{
    [Serializable]
    [DFClass]
    [LogicName("用户通讯录")]
    [BOClass]
    [KeyField("ID")]
    public class UserAddressBook
    {
        public Int64 ID { get; set; }

        /// <summary>
        /// The user name is not entered here. It is taken from WpfUser's Name, joining this entry's
        /// ID to the user's ID, so an entry's ID is expected to equal its user's ID.
        /// </summary>
        [ReferenceTo(typeof(WpfUser), "Name")]
        [Join("ID", "ID")]
        [LogicName("用户名")]
        public string Name { get; set; }

        [LogicName("姓名")]
        public string FullName { get; set; }

        [LogicName("邮箱")]
        public string Email { get; set; }

        [LogicName("手机号码")]
        public string Mobile { get; set; }

        [LogicName("电话号码")]
        public string Telephone { get; set; }

        [LogicName("QQ帐号")]
        public string QQ { get; set; }

        [LogicName("MSN帐号")]
        public string MSN { get; set; }

        [LogicName("GTalk帐号")]
        public string GTalk { get; set; }

        [LogicName("岗位")]
        public string Job { get; set; }
    }
}
