/*
 * Stores, loads, edits and deletes per-user favorite menu rows through the framework Session and
 * DQuery objects. Insert derives the subsystem from the full URL, trims the URL to its path, and
 * skips the insert when that user already has the same path. Delete, update and restore statements
 * all filter on BLContext.User.ID, so they only touch the signed-in user's rows, while Insert and
 * Load take the user ID from their arguments. Save hands a whole collection to the session after
 * sorting it by sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;

using FendaVan.WebPluginFramework.CommonStructs;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.FavoriteMenus
{
    /// <summary>
    /// FavoriteMenuBL
    /// </summary>
    public class FavoriteMenuBL : BusinessClass, IFavoriteMenuBL
    {
        /// <summary>
        /// 插入收藏夹记录，URL相同的不重复插入.
        /// </summary>
        public void Insert(FavoriteMenuBO bo)
        {
            bo.SubSystem = GetSubSystemName(bo.Url);
            bo.Url = FormatUrl(bo.Url);
            // Duplicates are judged on the BO's UserID and the formatted path, so the same page
            // reached through different hosts counts as one favorite.
            if (!Exists(bo))
            {
                Session.AddNew(bo);
            }
        }

        private bool Exists(FavoriteMenuBO bo)
        {
            DQueryDom queryDom = new DQueryDom(new JoinAlias(typeof(FavoriteMenuBO)));
            queryDom.Columns.Add(DQSelectColumn.Count());
            queryDom.Where.Conditions.Add(DQCondition.EQ("UserID", bo.UserID));
            queryDom.Where.Conditions.Add(DQCondition.EQ("Url", bo.Url));
            // The COUNT scalar is cast to long and compared with zero to decide whether a matching
            // row exists.
            return  (long)Session.ExecuteScalar(queryDom) > 0;
        }

        /// <summary>
        /// 取得给定用户的收藏夹记录
        /// </summary>
        /// <param name="userID">用户ID</param>
        public FavoriteMenuCollection Load(long userID)
        {
            FavoriteMenuCollection result = new FavoriteMenuCollection();

            DmoQuery query = new DmoQuery(typeof(FavoriteMenuBO));
            query.Where.Conditions.Add(DQCondition.EQ("UserID", userID));

            // Rows come back by Sequence, with ID breaking ties between equal sequence values.
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("Sequence"));
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));
            Session.Fill(result, query);
            return result;
        }

        /// <summary>
        /// 按给定的菜单列表，保存收藏夹记录（增加/保存修改/删除).
        /// </summary>
        public void Save(FavoriteMenuCollection menus)
        {
            // Sorts in place before AttachDmoCollection, so the session receives the menus in
            // sequence order.
            menus.SortBySequence();
            Session.AttachDmoCollection(menus);
        }

        /// <summary>
        /// 格式化URL
        /// </summary>
        private static string FormatUrl(string url)
        {
            // The scheme test is case-insensitive and matches anywhere in the string, not only at
            // the start.
            PCheck.Assert(url.ToLower().IndexOf("http://") != -1 || url.ToLower().IndexOf("https://") != -1);
            // The cut is made after the first "://" in the string.
            url = url.Substring(url.IndexOf("://") + 3);        //去掉http://或https://
            // Keeps everything from the first '/' after the host, query string included; with no
            // '/' after the host, IndexOf gives -1 and Substring throws
            // ArgumentOutOfRangeException.
            return url.Substring(url.IndexOf('/'));
        }

        /// <summary>
        /// 取得子系统名称
        /// </summary>
        /// <param name="url">菜单URL</param>
        /// <remarks>1，如果从Url中没有找到子系统，则默认该菜单属于MainSystem</remarks>
        private static string GetSubSystemName(string url)
        {
            // The "/o/" search is case-insensitive, but the returned name keeps the URL's original
            // casing.
            int index = url.ToLower().IndexOf("/o/");
            if (index == -1)
            {
                return "MainSystem";
            }

            string result = url.Substring(index + 3);
            // Takes the segment after "/o/" up to the next '/'; when no '/' follows, IndexOf gives
            // -1 and Substring throws.
            return result.Substring(0, result.IndexOf('/'));
        }

        /// <summary>
        /// 清空当前用户的收藏夹
        /// </summary>
        public void Empty()
        {
            DQDeleteDom deleteDom = new DQDeleteDom(typeof(FavoriteMenuBO));
            // Removes every favorite of the signed-in user in one statement.
            deleteDom.Where.Conditions.Add(DQCondition.EQ("UserID", BLContext.User.ID));
            Session.ExecuteNonQuery(deleteDom);
        }

        /// <summary>
        /// 删除指定的菜单.
        /// </summary>
        /// <param name="menuID">菜单标识</param>
        public void Delete(long menuID)
        {
            DQDeleteDom deleteDom = new DQDeleteDom(typeof(FavoriteMenuBO));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("ID", menuID));
            // The UserID condition means an ID belonging to another user deletes nothing.
            deleteDom.Where.Conditions.Add(DQCondition.EQ("UserID", BLContext.User.ID));
            Session.ExecuteNonQuery(deleteDom);
        }

        /// <summary>
        /// 删除指定的菜单.
        /// </summary>
        /// <param name="menuIDs">菜单标识列表</param>
        public void Deletes(IList<long> menuIDs)
        {
            DQDeleteDom deleteDom = new DQDeleteDom(typeof(FavoriteMenuBO));
            
            // Each ID becomes a value expression so the whole list goes into a single IN condition
            // and one delete statement.
            IDQExpression[] paras = new IDQExpression[menuIDs.Count];
            for (int i = 0; i < menuIDs.Count; i++)
            {
                paras[i] = DQExpression.Value(menuIDs[i]);
            }
            deleteDom.Where.Conditions.Add(
                DQCondition.InList(DQExpression.Field("ID"), paras));
            deleteDom.Where.Conditions.Add(DQCondition.EQ("UserID", BLContext.User.ID));
            Session.ExecuteNonQuery(deleteDom);
        }

        ///<summary>
        ///批量修改收藏夹
        ///</summary>
        /// <param name="menus">菜单名称和排序信息</param>
        public void SaveMenus(List<FavoriteMenuBO> menus)
        {
            // Issues one UPDATE per item, changing only Name and Sequence; an item whose ID is not
            // the current user's matches no row.
            foreach (FavoriteMenuBO item in menus)
            {
                DQUpdateDom updateDom = new DQUpdateDom(typeof(FavoriteMenuBO));
                updateDom.Where.Conditions.Add(DQCondition.EQ("ID", item.ID));
                updateDom.Where.Conditions.Add(DQCondition.EQ("UserID", BLContext.User.ID));
                updateDom.Columns.Add(new DQUpdateColumn("Name", item.Name));
                updateDom.Columns.Add(new DQUpdateColumn("Sequence", item.Sequence));
                Session.ExecuteNonQuery(updateDom);
            }
        }

        /// <summary>
        /// 恢复菜单为原始菜单
        /// </summary>
        /// <param name="menuIDs">菜单ID</param>
        public void RestoreSourceMenus(IList<long> menuIDs)
        {
            DQUpdateDom updateDom = new DQUpdateDom(typeof(FavoriteMenuBO));
            // The new Name is copied from each row's own Path column inside the database, so no
            // values are sent from here.
            updateDom.Columns.Add(new DQUpdateColumn("Name", DQExpression.Field("Path")));
            IDQExpression[] paras = new IDQExpression[menuIDs.Count];
            for (int i = 0; i < menuIDs.Count; i++)
            {
                paras[i] = DQExpression.Value(menuIDs[i]);
            }
            updateDom.Where.Conditions.Add(
                DQCondition.InList(DQExpression.Field("ID"), paras));
            updateDom.Where.Conditions.Add(DQCondition.EQ("UserID", BLContext.User.ID));
            Session.ExecuteNonQuery(updateDom);
        }
    }
}
