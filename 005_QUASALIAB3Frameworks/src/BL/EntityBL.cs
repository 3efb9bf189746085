/*
 * Extends BaseBL with entity bookkeeping: an internal log row for each insert, save, lock, unlock,
 * print and preview, a ModifyTime stamp on update, and removal of the entity's log rows after
 * delete. Lock and UnLock first call EnsureStateSame, which reloads only the columns listed in
 * MinDmoProperties and compares RowVersion and IsLocked. They then write back just the lock
 * columns. Delete is refused for locked or in-use objects. Subclasses extend the flow by
 * overriding the protected virtual steps or MinDmoProperties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Exceptions;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    public abstract class EntityBL<T> : BaseBL<T> where T : Entity, new()
    {
        #region 保存
        protected override void beforeUpdate(T dmo)
        {
            base.beforeUpdate(dmo);
            // Set after base.beforeUpdate, so the BeforeSave and AfterSave hooks still see the
            // previous ModifyTime. Inserts do not set it here.
            dmo.ModifyTime = BLContext.Now;//为所有DMO都增加最后操作时间记录
        }

        protected override void afterInsert(T dmo)
        {
            base.afterInsert(dmo);
            // Runs the session's queued work, including ext objects added in doInsert, before the
            // log entry is queued.
            Session.Go();
            AddInternalLog(dmo, "新建");
        }

        protected override void afterUpdate(T dmo)
        {
            base.afterUpdate(dmo);
            AddInternalLog(dmo, "保存");
        }

        protected void AddInternalLog(T dmo, string operate, string description = "")
        {
            // Types without a DmoTypeID get no log. Otherwise a row with the type ID, entity ID,
            // operation text and the current user and client is queued with AddNew.
            var typeID = mDmoTypeID;
            if (typeID == null) return;
            var log = new EntityInternalLog { EntityTypeID = (short)typeID, EntityID = dmo.ID, Operate = operate, Description = description, User_ID = BLContext.User.ID, ClientIP = BLContext.ClientIP, ClientSoftware = BLContext.ClientSoftware };
            Session.AddNew(log);
        }
        #endregion 保存

        #region 锁定
        protected virtual List<string> MinDmoProperties
        {
            get
            {
                // Builds a new list on every get, so overrides can append to it. doLoadMinDmo
                // reads the property twice and relies on the same order both times.
                var result = new List<string> { "RowVersion", "IsLocked", "LockReason" };
                return result;
            }
        }

        protected virtual T EnsureStateSame(T dmo)
        {
            // Returns the freshly read copy. Null from LoadMinDmo means the row is gone, and a
            // RowVersion mismatch means another save happened since dmo was read.
            var sameDmo = LoadMinDmo(dmo.ID);
            if (sameDmo == null) throw new Exception("对象已经被删除");
            if (sameDmo.RowVersion != dmo.RowVersion) throw new Exception("对象已经被更改，请重新打开");
            if (sameDmo.IsLocked != dmo.IsLocked) throw new Exception("对象的锁定状态与实际数据库的状态不符");
            return sameDmo;
        }

        public T LoadMinDmo(long id)
        {
            var result = doLoadMinDmo(id);
            afterLoadMinDmo(result);
            return result;
        }

        private T doLoadMinDmo(long id)
        {
            var dmoType = typeof(T);
            var q = new DQueryDom(new JoinAlias(dmoType));
            // Columns are selected in list order and read back by position. With the base list,
            // index 0 is RowVersion, 1 is IsLocked and 2 is LockReason; BaseInfoBL's additions
            // follow at 3 to 5.
            foreach (var prop in MinDmoProperties)
            {
                var p = prop;
                q.Columns.Add(DQSelectColumn.Field(p));
            }
            q.Where.Conditions.Add(DQCondition.EQ("ID", id));
            using (var reader = Session.ExecuteReader(q))
            {
                // A missing row yields null instead of an exception.
                if (!reader.Read()) return null;
                var dmo = new T { ID = id };
                var index = 0;
                foreach (var prop in MinDmoProperties)
                {
                    var p = prop;
                    // Reader values are assigned as returned, so each column's value type must
                    // match the property type for SetValue to succeed.
                    dmoType.GetProperty(p).SetValue(dmo, reader[index++], null);
                }
                return dmo;
            }
        }

        protected virtual void afterLoadMinDmo(T dmo)
        {

        }

        /// <summary>
        /// The only columns that doLock and doUnLock write back.
        /// </summary>
        private static readonly string[] lockRelFiels = new[] { "IsLocked", "LockReason" };
        protected static void EnsureNotLocked(T dmo)
        {
            if (dmo.IsLocked) throw new ApplicationException(TypeUtil.GetDmoDescription(dmo) + "被锁定，不能执行此操作");
        }

        /// <summary>
        /// Overridable so a subclass can change the in-use test that blocks Delete.
        /// </summary>
        protected virtual void EnsureNotIsUsed(T dmo)
        {
            InnerBLUtil.EnsureDmoNotIsUsed(Session, dmo);
        }

        protected override void beforeDelete(T dmo)
        {
            // Runs after the BeforeDelete hooks. A locked dmo fails before the in-use check, and
            // either failure stops doDelete.
            base.beforeDelete(dmo);
            EnsureNotLocked(dmo);
            EnsureNotIsUsed(dmo);
        }

        /// <summary>
        /// 更新锁定状态到数据库
        /// </summary>
        private void UpdateLockStatus(T dmo)
        {
            var q = new DQUpdateDom(typeof(T));
            q.Where.Conditions.Add(DQCondition.EQ("ID", dmo.ID));
            q.Where.Conditions.Add(DQCondition.EQ("RowVersion", dmo.RowVersion));
            q.Columns.Add(new DQUpdateColumn("RowVersion", DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.ConstValue(1))));
            q.Columns.Add(new DQUpdateColumn("IsLocked", dmo.IsLocked));
            q.Columns.Add(new DQUpdateColumn("LockReason", dmo.LockReason));
            Session.ExecuteNonQuery(q);
            if (Session.EGetRowCount() == 0)
            {
                throw new DmoChangedException();
            }
        }

        /// <summary>
        /// Hook interfaces for Lock and UnLock, looked up per runtime BL type in the same way as
        /// the BaseBL hooks.
        /// </summary>
        public class EntityBLIOCs
        {
            public interface AfterLock
            {
                void Invoke(IDmoContext context, T dmo);
            }

            public interface AfterUnLock
            {
                void Invoke(IDmoContext context, T dmo);
            }

            public interface BeforeLock
            {
                void Invoke(IDmoContext context, T dmo);
            }

            public interface BeforeUnLock
            {
                void Invoke(IDmoContext context, T dmo);
            }
        }
        public void Lock(T dmo)
        {
            // State is checked against the database before the hooks run. The IsLocked test that
            // follows uses dmo, which by then matches the stored value.
            EnsureStateSame(dmo);
            if (dmo.IsLocked)
            {
                throw new Exception("对象已经被锁定，不能再执行此操作");
            }
            foreach (EntityBLIOCs.BeforeLock invoker in TypeIOCCenter.GetIOCList<EntityBLIOCs.BeforeLock>(GetType()))
            {
                invoker.Invoke(this, dmo);
            }
            doLock(dmo);
            afterLock(dmo);
            foreach (EntityBLIOCs.AfterLock invoker in TypeIOCCenter.GetIOCList<EntityBLIOCs.AfterLock>(GetType()))
            {
                invoker.Invoke(this, dmo);
            }
        }

        private void afterLock(T dmo)
        {
            AddInternalLog(dmo, "锁定");
        }

        private void doLock(T dmo)
        {
            dmo.IsLocked = true;
            // LockReason is not changed here, so the caller sets it on dmo before calling Lock.
            InnerBLUtil.UpdateEntityProperties(Session, dmo, lockRelFiels);
        }

        public void UnLock(T dmo)
        {
            EnsureStateSame(dmo);
            if (!dmo.IsLocked)
            {
                throw new Exception("对象没有被锁定，不能执行此操作");
            }
            foreach (EntityBLIOCs.BeforeUnLock invoker in TypeIOCCenter.GetIOCList<EntityBLIOCs.BeforeUnLock>(GetType()))
            {
                invoker.Invoke(this, dmo);
            }
            doUnLock(dmo);
            afterUnLock(dmo);
            foreach (EntityBLIOCs.AfterUnLock invoker in TypeIOCCenter.GetIOCList<EntityBLIOCs.AfterUnLock>(GetType()))
            {
                invoker.Invoke(this, dmo);
            }
        }

        private void afterUnLock(T dmo)
        {
            AddInternalLog(dmo, "解锁");
        }

        private void doUnLock(T dmo)
        {
            dmo.IsLocked = false;
            // Clears LockReason along with the flag, and both are written together.
            dmo.LockReason = string.Empty;
            InnerBLUtil.UpdateEntityProperties(Session, dmo, lockRelFiels);
        }
        #endregion

        #region 初始化新对象
        public void InitNewDmo(T dmo)
        {
            // Public entry point; all the work is in the overridable doInitNewDmo, which is empty
            // here.
            doInitNewDmo(dmo);
        }

        protected virtual void doInitNewDmo(T dmo)
        {

        }
        #endregion 初始化新对象

        #region 保存

        protected override void beforeSave(T dmo)
        {
            base.beforeSave(dmo);
        }
        #endregion 保存

        #region 打印
        public void Print(T dmo)
        {
            beforePrint(dmo);
            // Incremented in memory and then written on its own, so a count of 2 becomes 3.
            dmo.PrintDegree++;
            InnerBLUtil.UpdateEntityProperties(Session, dmo, "PrintDegree");
            AddInternalLog(dmo, "打印");
        }

        protected virtual void beforePrint(T dmo)
        {

        }
        #endregion

        #region 预览
        public void Preview(T dmo)
        {
            beforePreview(dmo);
            // Preview changes no entity data; it only queues a log entry after beforePreview.
            AddInternalLog(dmo, "预览");
        }

        protected virtual void beforePreview(T dmo)
        {

        }
        #endregion 预览

        #region 删除
        protected override void afterDelete(T dmo)
        {
            base.afterDelete(dmo);
            // Runs after doDelete, so the entity's log rows are removed and no delete log entry is
            // written.
            DeleteInternalLog(dmo);
        }

        private void DeleteInternalLog(T dmo)
        {
            var typeID = mDmoTypeID;
            if (typeID == null) return;
            var q = new DQDeleteDom(typeof(EntityInternalLog));
            // Log rows are matched for every type ID that shares T's table, each as an
            // EntityTypeID and EntityID pair, and the pairs are OR-ed together.
            var dmoIDList = TypeUtil.GetSameTableDmoTypeIDList((short)typeID);
            dmoIDList.Select(item => (IDQExpression)DQCondition.And(DQCondition.EQ("EntityTypeID", item), DQCondition.EQ("EntityID", dmo.ID))).EOr().EAddToConditions(q.Where.Conditions);
            q.Where.Conditions.Add(DQCondition.EQ("EntityTypeID", mDmoTypeID));
            q.Where.Conditions.Add(DQCondition.EQ("EntityID", dmo.ID));
            Session.ExecuteNonQuery(q);
        } 
        #endregion 删除
    }
}
