/*
 * Server endpoints that the Hippo client models call, registered by HippoUtil. They list the
 * current user's notices a page at a time, load one notice after checking that the user is a
 * recipient, and load or save the user's basic profile.
 */
using Quasalia.Hippo;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.SqlDoms;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;
using System;
using System.Linq;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace QUASALIA.B3Frameworks.Hippo
{
    /// <summary>
    /// Hippo的远端调用点
    /// </summary>
    [Rpc]
    public static class HippoRpc
    {
        [Rpc]
        public static ListData QueryMyNotice(ListData data)
        {
            var queryObj = data.QueryObject as MessageQueryObject;
            JoinAlias notice = new JoinAlias(typeof(Notice));
            JoinAlias message = new JoinAlias(typeof(Notice_Message));
            DQueryDom q = new DQueryDom(notice);
            // Although this is a left join, the User_ID filter on the message rows keeps only
            // notices that have a message for the current user.
            q.From.AddJoin(JoinType.LeftJoin, new DQDmoSource(message), DQCondition.EQ(message, "Notice_ID", notice, Notice.IDProperty));
            q.Columns.Add(DQSelectColumn.Field(Notice.IDProperty));
            q.Columns.Add(DQSelectColumn.Field(Notice.TitleProperty));
            // Read comes from the user's message row; the other columns come from the notice
            // itself.
            q.Columns.Add(DQSelectColumn.Field(Notice_Message.ReadProperty, message));
            q.Columns.Add(DQSelectColumn.Field(Notice.CreateTimeProperty));
            q.Columns.Add(DQSelectColumn.Field(Notice.CreateUser_NameProperty));
            q.Columns.Add(DQSelectColumn.Field(Notice.CheckTimeProperty));
            q.Columns.Add(DQSelectColumn.Field(Notice.CheckUser_NameProperty));
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ(message, "User_ID", BLContext.User.ID));
            q.Range = new SelectRange(data.Start, data.Count);
            var loadArgs = new LoadArguments(q);
            var adapter = new DFDataAdapter(loadArgs);
            var table = adapter.PagedFill();
            // After the fill, Count holds the total number of matching rows rather than the page
            // size the client sent.
            data.Count = Convert.ToInt32(table.TotalCount);
            data.Data = table.Data;
            return data;
        }

        [Rpc]
        public static FormData ViewMyNotice(string action, FormData data)
        {
            Notice notice = (Notice)data.MainObject;
            INoticeBL noticeBl = BIFactory.Create<INoticeBL>();
            switch (action)
            {
                case "Load":
                    // The receiver check runs before loading, so users cannot open notices sent to
                    // others by supplying an ID.
                    if (!IsNoticeOfCurrentUser(notice.ID))
                        throw new Exception("通知不存在或您不是该通知的接收人");
                    // The posted object is replaced by a fresh load, so only the ID sent by the
                    // client is used.
                    data.MainObject = noticeBl.Load(notice.ID);
                    return data;
                default:
                    // Only "Load" is supported; any other action throws.
                    throw new NotSupportedException();
            }
        }

        private static bool IsNoticeOfCurrentUser(long noticeID)
        {
            JoinAlias noticeAlias = new JoinAlias(typeof(Notice));
            JoinAlias messageAlias = new JoinAlias(typeof(Notice_Message));
            DQueryDom q = new DQueryDom(noticeAlias);
            // The inner join with the User_ID filter returns a row only when this notice has a
            // message for the current user.
            q.From.AddJoin(JoinType.InnerJoin, new DQDmoSource(messageAlias), DQCondition.EQ(messageAlias, "Notice_ID", noticeAlias, Notice.IDProperty));
            q.Columns.Add(DQSelectColumn.Field(Notice.IDProperty));
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ(Notice.IDProperty, noticeID));
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ(messageAlias, "User_ID", BLContext.User.ID));
            q.Range = SelectRange.Top(1);
            return q.EExecuteScalar<long?>().HasValue;
        }

        [Rpc]
        public static FormData UserBasicProfileAction(string action, FormData data)
        {
            UserBasicProfile obj;
            switch (action)
            {
                case "New":
                case "Load":
                    // "New" and "Load" both return the current user's stored profile.
                    obj = Utils.UserProfileUtil.Load<UserBasicProfile>();
                    data.MainObject = obj;
                    break;
                case "Save":
                    Utils.UserProfileUtil.Save((UserBasicProfile)data.MainObject);
                    // After saving, the method calls itself with "Load" so the client gets the
                    // stored state back. Unknown actions fall through and return data unchanged.
                    return UserBasicProfileAction("Load", data);
            }
            return data;
        }
    }
}
