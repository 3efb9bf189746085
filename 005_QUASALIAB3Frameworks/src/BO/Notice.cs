/*
 * A notice is a bill with a title and a long text body. It goes through the department workflow
 * inherited from DepartmentWorkFlowBill and carries a child list of the domain user groups it is
 * addressed to. Each group row links a notice through Notice_ID, which is joined to Notice.ID, to
 * one group, whose name is read by join.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;

using Forks.EnterpriseServices.DomainObjects2;
using System.Data.SqlClient;
using System.Data;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [LogicName("通知")]
    [DmoTypeID(128, 6)]
    public class Notice : DepartmentWorkFlowBill 
    {
        /// <summary>
        /// The name of the Title property, for code that refers to that property by string.
        /// </summary>
        public const string TitleProperty = "Title";
        public Notice()
        {
            // Every new notice starts with accounting unit 0 instead of being left unset.
            this.AccountingUnit_ID = 0 ;
        }



        /// <summary>
        /// 标题
        /// </summary>
        /// <value>标题</value>
        [LogicName("标题")]
        [DbColumn(Length=100)]
        public string Title { get; set; }

        /// <summary>
        /// 公告的正文
        /// </summary>
        /// <value>公告的正文</value>
        [LogicName("内容")]
        [DbColumn(DbType=SqlDbType.NText)]
        public string Text { get; set; }




        /// <summary>
        /// 获取通知相关的域用户组
        /// </summary>
        [Join("ID", "Notice_ID")]
        [OneToMany(typeof(Notice_DomainUserGroup), "ID")]
        public Notice_DomainUserGroupCollection DomainGroups
        {
            get
            {
                return this.mDomainGroups;
            }
        }
        /// <summary>
        /// Created together with the notice and exposed without a setter, so the group list is
        /// never null and is edited in place.
        /// </summary>
        Notice_DomainUserGroupCollection mDomainGroups = new Notice_DomainUserGroupCollection();
    }
    [Serializable]
    public class Notice_DomainUserGroup : Base
    {
        public long Notice_ID { get; set; }




        public long DomainUserGroup_ID { get; set; }

        /// <summary>
        /// Filled by the join on DomainUserGroup_ID.
        /// </summary>
        [Join("DomainUserGroup_ID", "ID")]
        [ReferenceTo(typeof(DomainUserGroup), "Name")]
        public string DomainUserGroup_Name { get; set; }
    }
    [Serializable]
    public class Notice_DomainUserGroupCollection : Forks.EnterpriseServices.DomainObjects2.DmoCollection<Notice_DomainUserGroup>{}
}
