/*
 * Keeps per-user notice messages in step with a notice's check state. When a notice is checked,
 * the notice's user groups are resolved, through group relations and domain users, to platform
 * user IDs, and one Notice_Message row is added per user. When it is unchecked, all its messages
 * are deleted again. GetMyNoticeByMessageID turns a message ID back into its notice, but only for
 * the current user.
 */
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.SqlDoms;

namespace QUASALIA.B3Frameworks.BL
{
    public class NoticeBL : DepartmentWorkFlowBillBL<Notice>, INoticeBL
    {
        protected override void doCheck(Notice dmo)
        {
            // The base check runs first, and the message rows are added to the same Session
            // afterwards.
            base.doCheck(dmo);
            //查找所有的目标用户
            var targetUsers = QueryNoticeTargetUsers(dmo);
            //批量插入目标用户
            foreach (var user in targetUsers)
            {
                var dmo_message = new Notice_Message
                {
                    Notice_ID = dmo.ID,
                    User_ID = user
                };
                Session.AddNew(dmo_message);
            }
        }
        ///得到公告的目标用户
        private List<long> QueryNoticeTargetUsers(Notice dmo)
        {
            var domainGroupIDExps = dmo.DomainGroups.Select(item => DQExpression.Value(item.DomainUserGroup_ID))
                .ToArray();
            //查找所有有用的用户
            var join = new JoinAlias(typeof(DomainUserGroupRelation));
            var dq = new DQueryDom(join);
            //连接用户表
            var join_user = new JoinAlias(typeof(DomainUser));
            var join_wpfUser = new JoinAlias(typeof(WpfUser));
            dq.From.AddJoin(JoinType.InnerJoin, new DQDmoSource(join_user), DQCondition.EQ(join_user, "ID", join, "DomainUser_ID"));
            dq.From.AddJoin(JoinType.InnerJoin, new DQDmoSource(join_wpfUser), DQCondition.EQ(join_wpfUser, "ID", join_user, "User_ID"));

            dq.Columns.Add(DQSelectColumn.Field("ID", join_wpfUser));
            dq.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("DomainUserGroup_ID"), domainGroupIDExps));
            dq.Where.Conditions.Add(DQCondition.IsNotNull(DQExpression.Field(join_wpfUser, "ID")));
            dq.Distinct = true;
            var users = dq.EExecuteList<long>(Session);
            return users;
        }

        protected override void doUnCheck(Notice dmo)
        {
            // Deletes every Notice_Message of this notice in one statement, undoing the rows
            // doCheck added, whichever users they went to.
            base.doUnCheck(dmo);
            //删除通知消息
            var dq = new DQDeleteDom(typeof(Notice_Message));
            dq.Where.Conditions.Add(DQCondition.EQ("Notice_ID", dmo.ID));
            Session.ExecuteNonQuery(dq);
        }

        public Notice GetMyNoticeByMessageID(long messageID)
        {
            // The lookup matches both the message ID and the current user's ID, so a message
            // addressed to someone else does not resolve to its notice.
            var noticeID = InnerBLUtil.GetDmoProperty<Notice_Message, long>(Session, "Notice_ID",
                Tuple.Create("ID", (object)messageID),
                Tuple.Create("User_ID", (object)BLContext.User.ID)
            );
            var notice = Load(noticeID);
            return notice;
        }

    }
}
