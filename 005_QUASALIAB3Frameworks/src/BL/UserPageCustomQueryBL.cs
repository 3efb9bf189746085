/*
 * Manages each user's saved custom queries per page URL as a tree. Rows can share names, and one
 * row per user and URL can be flagged as default. SwitchDefault and DeleteByID first load a
 * minimal object and reject rows owned by another user. DeleteByID also refuses nodes that still
 * have children. DeleteByIDList sorts the requested rows by Depth and deletes them one at a time
 * through DeleteByID.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using System.Collections;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.SqlDoms;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.BL
{
    public class UserPageCustomQueryBL : TreeBaseInfoBL<UserPageCustomQuery>, IUserPageCustomQueryBL
    {
        /// <summary>
        /// Created on first access to Instance through BIFactory and shared from then on.
        /// </summary>
        private static Lazy<IUserPageCustomQueryBL> mInstance = 
            new Lazy<IUserPageCustomQueryBL>(()=>BIFactory.Create<IUserPageCustomQueryBL>());
        public static IUserPageCustomQueryBL Instance
        {
            get
            {
                return mInstance.Value;
            }
        }

        /// <summary>
        /// Extends the base property list with User_ID, Url and Default, the fields this class
        /// reads from minimal objects.
        /// </summary>
        protected override List<string> MinDmoProperties
        {
            get
            {
                var props = base.MinDmoProperties;
                props.Add("User_ID");
                props.Add("Url");
                props.Add("Default");
                return props;
            }
        }

        protected override bool AllowSameName
        {
            get
            {
                return true;
            }
        }

        public void SwitchDefault(long id)
        {
            var minDmo = LoadMinDmo(id);
            if (minDmo.User_ID != BLContext.User.ID)
                throw new Exception("不属于当前用户");
            // Flips the flag and saves only that column.
            minDmo.Default = !minDmo.Default;
            InnerBLUtil.UpdateEntityProperties(Session, minDmo, "Default");
            // Turning a query on clears Default on the user's other queries for the same Url. For
            // example, with A as default, switching B makes B true and A false. Switching A off
            // instead leaves no default.
            if (minDmo.Default)//要把其它的Default设成false
            {
                var dq = new DQUpdateDom(typeof(UserPageCustomQuery));
                dq.Where.Conditions.Add(DQCondition.EQ("User_ID", minDmo.User_ID));
                dq.Where.Conditions.Add(DQCondition.EQ("Url", minDmo.Url));
                dq.Where.Conditions.Add(DQCondition.InEQ("ID", minDmo.ID));
                dq.Where.Conditions.Add(DQCondition.EQ("Default", true));
                dq.Columns.Add(new DQUpdateColumn("Default", false));
                Session.ExecuteNonQuery(dq);
            }
        }

       
        public void DeleteByID(long id)
        {
            var minDmo = LoadMinDmo(id);
            if (minDmo.User_ID != BLContext.User.ID)
                throw new Exception("用户不匹配");
            // A parent that still has child queries cannot be deleted; its children must go first.
            if (ExistChild(id))
                throw new Exception("存在子节点不可删除");
            Session.Delete(minDmo);
        }

        private bool ExistChild(long id)
        {
            var dq = new DQueryDom(new JoinAlias(typeof(UserPageCustomQuery)));
            dq.Where.Conditions.Add(DQCondition.EQ("ParentID", id));
            // Fetches at most one child ID. A non-null scalar means at least one child exists.
            dq.Range = SelectRange.Top(1L);//只查第一个, 效率高
            dq.Columns.Add(DQSelectColumn.Field("ID"));
            return Session.ExecuteScalar(dq) != null;
        }
        public void DeleteByIDList(IList<long> idList)
        {
            // Does nothing for an empty list. IDs with no matching row are not returned by the
            // query and are skipped.
            if (idList.Any() == false) return;
            var dq = new DQueryDom(new JoinAlias(typeof(UserPageCustomQuery)));
            dq.Where.Conditions.Add(DQCondition.InList(DQExpression.Field("ID"), idList.Select(item=>DQExpression.Value(item)).ToArray()));
            // The Depth sort sets the order in which DeleteByID meets the nodes. Because a node
            // with children throws, removing deeper nodes before their parents lets a whole
            // subtree go in one call. If any row belongs to another user, an exception stops the
            // loop partway.
            dq.OrderBy.Expressions.Add(DQOrderByExpression.Create("Depth", true));
            dq.Columns.Add(DQSelectColumn.Field("ID"));
            foreach(var id in dq.EExecuteList<long>(Session))
            {
                DeleteByID(id);
            }
        }
    }
}
