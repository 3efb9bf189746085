/*
 * Adds the rules for base-information records to EntityBL. On every insert or update, beforeSave
 * rejects a duplicate Code (for types implementing IWithCodeBaseInfo) and an empty Name. Unless
 * AllowSameName is overridden, it also rejects a duplicate name, and it then fills Spell from
 * Name. Start and Stop flip the Stopped flag through Session.Update, wrapped in their own hook
 * lists and followed by an internal log entry.
 */
using System;
using System.Collections.Generic;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Exceptions;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    //基础资料的业务逻辑对象
    public abstract class BaseInfoBL<T> : EntityBL<T> where T : BaseInfo,new()
    {
        public class BaseInfoBLIOCs
        {
            public interface AfterStart
            {
                void Invoke(IDmoContext context, T dmo);
            }

            public interface AfterStop
            {
                void Invoke(IDmoContext context, T dmo);
            }

            public interface BeforeStart
            {
                void Invoke(IDmoContext context, T dmo);
            }

            public interface BeforeStop
            {
                void Invoke(IDmoContext context, T dmo);
            }
        }
        /// <summary>
        /// Evaluated once per closed generic type; when true, beforeSave checks Code for
        /// duplicates.
        /// </summary>
        private static readonly bool mIsWithCodeBaseInfo = Type<IWithCodeBaseInfo>.V.IsAssignableFrom(typeof(T));
        protected virtual bool AllowSameName { get { return false; } }

        /// <summary>
        /// Extends the base list in order, so LoadMinDmo also fills Stopped, StopReason and Name.
        /// Each name must be a settable property of T, because doLoadMinDmo assigns them by
        /// reflection.
        /// </summary>
        protected override List<string> MinDmoProperties
        {
            get
            {
                var result = base.MinDmoProperties;
                result.Add("Stopped");
                result.Add("StopReason");
                result.Add("Name");
                return result;
            }
        }

        #region 保存
        protected override void beforeSave(T dmo)
        {

            // Checks run in order and the first failing one throws, so a duplicate Code is
            // reported even when Name is also empty.
            if (mIsWithCodeBaseInfo && InnerBLUtil.ExistsDmo(Session, dmo, "Code"))
            {
                throw new Exception("已存在相同的编号");
            }
            if (string.IsNullOrEmpty(dmo.Name))
            {
                throw new Exception("名称不能为空");
            }
            if (!AllowSameName)
            {
                CheckSameName(dmo);
            }
            // Spell is set after the checks and before base.beforeSave, so the AfterSave hooks
            // that follow see the pinyin of the current Name.
            dmo.Spell = Converter.GetPinYin(dmo.Name);
            base.beforeSave(dmo);
        }

        /// <summary>
        /// Overridable so a derived BL can narrow what counts as the same name. It is skipped
        /// entirely when AllowSameName returns true.
        /// </summary>
        protected virtual void CheckSameName(T dmo)
        {
            if (InnerBLUtil.ExistsSameName(Session, dmo))
            {
                throw new ApplicationException("存在相同名称");
            }
        }
        #endregion 保存

        #region 停用 启用
        public void Start(T dmo)
        {
            foreach (BaseInfoBLIOCs.BeforeStart invoker in TypeIOCCenter.GetIOCList<BaseInfoBLIOCs.BeforeStart>(GetType()))
            {
                invoker.Invoke(this, dmo);
            }
            // Start does not go through Update, so beforeSave validation, the ModifyTime stamp and
            // the save hooks are not applied.
            doStart(dmo);
            afterStart(dmo);
            foreach (BaseInfoBLIOCs.AfterStart invoker in TypeIOCCenter.GetIOCList<BaseInfoBLIOCs.AfterStart>(GetType()))
            {
                invoker.Invoke(this, dmo);
            }
        }

        private void afterStart(T dmo)
        {
            AddInternalLog(dmo, "启用");
        }

        protected virtual void doStart(T dmo)
        {
            // Throws when the object is already started, before Stopped is changed or the log is
            // written.
            if (!dmo.Stopped)
            {
                throw new Exception("当前对象已是启用状态，不需要在再启用");
            }
            dmo.Stopped = false;
            Session.Update(dmo);
        }

        private void UpdateStop(T dmo)
        {
            var q = new DQUpdateDom(typeof(T));
            q.Where.Conditions.Add(DQCondition.EQ("ID", dmo.ID));
            q.Where.Conditions.Add(DQCondition.EQ("RowVersion", dmo.RowVersion));
            q.Columns.Add(new DQUpdateColumn("RowVersion", DQExpression.Add(DQExpression.Field("RowVersion"), DQExpression.ConstValue(1))));
            q.Columns.Add(new DQUpdateColumn("Stopped", dmo.Stopped));
            Session.ExecuteNonQuery(q);
            if (Session.EGetRowCount() == 0)
            {
                throw new DmoChangedException();
            }
        }

        public void Stop(T dmo)
        {
            foreach (BaseInfoBLIOCs.BeforeStop invoker in TypeIOCCenter.GetIOCList<BaseInfoBLIOCs.BeforeStop>(GetType()))
            {
                invoker.Invoke(this, dmo);
            }
            doStop(dmo);
            afterStop(dmo);
            foreach (BaseInfoBLIOCs.AfterStop invoker in TypeIOCCenter.GetIOCList<BaseInfoBLIOCs.AfterStop>(GetType()))
            {
                invoker.Invoke(this, dmo);
            }
        }

        private void afterStop(T dmo)
        {
            AddInternalLog(dmo, "停用");
        }

        protected virtual void doStop(T dmo)
        {
            // Mirrors doStart: it throws when the object is already stopped, otherwise it sets
            // Stopped and updates the whole object. StopReason is whatever the caller put on dmo.
            if (dmo.Stopped)
            {
                throw new Exception("当前对象已是停用状态，不需要在再停用");
            }
            dmo.Stopped = true;
            Session.Update(dmo);
        }

        #endregion
    }
}
