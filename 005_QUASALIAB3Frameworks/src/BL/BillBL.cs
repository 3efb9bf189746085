/*
 * Drives the lifecycle of a bill entity through a fixed set of states on top of EntityBL. On
 * insert a bill is stamped with creator, time and a generated code, and it records a BillRelation
 * when it was created from another bill. Check, UnCheck, Finish, UnFinish, Nullify and UnNullify
 * each reject a stale copy whose state no longer matches the database and require one expected
 * state. They then write only their own group of columns and add an internal log entry. All but
 * the nullify pair then run the registered BillBLIOCs handlers. Deleting and printing are gated on
 * the bill state.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils;
using QUASALIA.B3Frameworks.Utils;
using FendaVan.WebPluginFramework;
using NamedValueTemplate = QUASALIA.B3Frameworks.BO.NamedValueTemplate;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    public abstract class BillBL<T>
        : EntityBL<T>
        where T : Bill, new()
    {
        /// <summary>
        /// Searches the interfaces of the runtime type for one that derives from an interface named
        /// like IBillBL&lt;&gt; and whose BusinessInterfaceAttribute names this exact type as its
        /// implementation. It then wraps this instance through BIFactory as an internal BL; if no
        /// interface qualifies it throws.
        /// </summary>
        protected internal IBillBL<T> CreateSelfInnerBillBL()
        {
            Type thisType = this.GetType();
            foreach (Type interfaceType in thisType.GetInterfaces())
            {
                if (interfaceType.GetInterface(typeof(IBillBL<>).Name) != null)
                {
                    BusinessInterfaceAttribute biAttribute = interfaceType.GetAttribute<BusinessInterfaceAttribute>();
                    if (biAttribute == null)
                        continue;

                    if (biAttribute.BIImplClass != thisType)
                        continue;

                    return (IBillBL<T>)BIFactory.Create(interfaceType,
                          BCWrapClassType.InternalBCWrapClass,
                          this);
                }
            }
            throw new Exception(string.Format("{0}没有找到匹配的BL接口,不能创建内部BL", GetType().FullName));
        }


        #region
        /// <summary>
        /// Only bills in 未审核 or 已作废 may be deleted; checked or finished bills throw.
        /// </summary>
        protected override void beforeDelete(T dmo)
        {
            base.beforeDelete(dmo);
            if (dmo.BillState != NamedValueTemplate.单据状态.未审核 &&
                dmo.BillState != NamedValueTemplate.单据状态.已作废)
                throw new Exception(string.Format("当前单据的状态为{0},不能被删除", dmo.BillState));
        }
        #endregion



        #region 维持在文件中的原始排序
        /// <summary>
        /// The code is produced here rather than by the caller, so every inserted bill gets a fresh
        /// number from GenerateBillNumber.
        /// </summary>
        protected override void beforeInsert(T dmo)
        {
            base.beforeInsert(dmo);

            dmo.CreateTime = BLContext.Now;
            dmo.CreateUser_ID = BLContext.User.ID;
            dmo.Code = this.GenerateBillNumber();
        }
        protected virtual string GenerateBillNumber() { return BillNumerGenerator.Generate(typeof(T),0); }



        /// <summary>
        /// Runs after insert so dmo.ID is available as TargetBillID; skipped when the bill has no
        /// related source or mDmoTypeID has no value.
        /// </summary>
        protected override void afterInsert(T dmo)
        {
            base.afterInsert(dmo);
            if (dmo.RelatedSource != EntityKey.Empty && mDmoTypeID != null)
            {
                BillRelation billRelation = new BillRelation()
                {
                    SourceBillTypeID = dmo.RelatedSource.DmoTypeID,
                    SourceBillID = dmo.RelatedSource.No,
                    TargetBillTypeID = mDmoTypeID.Value,
                    TargetBillID = dmo.ID,
                    Time = BLContext.Now
                };

                Session.AddNew(billRelation);
            }
        }
        #endregion

        #region 维持在文件中的原始排序
        /// <summary>
        /// Extends the base minimal property list so that state, creator, code and print count come
        /// back on a minimal load.
        /// </summary>
        protected override List<string> MinDmoProperties
        {
            get
            {
                var list = base.MinDmoProperties;
                list.Add("BillState");
                list.Add("CreateUser_ID");
                list.Add(Bill_Fields.Code);
                list.Add(Bill_Fields.PrintDegree);
                return list;
            }
        }
        #endregion

        #region 维持在文件中的原始排序
        /// <summary>
        /// NullifyReason is not in the minimal property list, so it is fetched by ID in a separate
        /// query, and only for bills in 已作废.
        /// </summary>
        protected override void afterLoadMinDmo(T dmo)
        {
            base.afterLoadMinDmo(dmo);

            if (dmo.BillState == NamedValueTemplate.单据状态.已作废)
            {
                dmo.NullifyReason = InnerBLUtil.GetDmoProperty<T, string>(this.Session, Bill_Fields.NullifyReason, new Tuple<string, object>(Bill_Fields.ID, dmo.ID));
            }
        }
        #endregion

        #region 维持在文件中的原始排序
        /// <summary>
        /// 重载父类的方法
        /// </summary>
        /// <param name="dmo"></param>
        /// <returns></returns>
        protected override T EnsureStateSame(T dmo)
        {
            T dmoInDB = base.EnsureStateSame(dmo);
            if (dmoInDB.BillState != dmo.BillState)
            {
                throw new ApplicationException("单据状态与实际数据库的状态不符");
            }
            return dmoInDB;
        }
        #endregion

        #region 审核
        #region 维持在文件中的原始排序
        /// <summary>
        /// Order matters: the stale-copy and lock checks run before the state test, and the hooks
        /// run only after the state change and log succeed. An exception at any step stops the
        /// rest.
        /// </summary>
        public void Check(T dmo)
        {
            EnsureStateSame(dmo);
            EnsureNotLocked(dmo);
            EnsureBillState(dmo, NamedValueTemplate.单据状态.未审核);
            beforeCheck(dmo);
            doCheck(dmo);
            afterCheck(dmo);

            foreach (BillBLIOCs.AfterCheck iocHandle in TypeIOCCenter.GetIOCList<BillBLIOCs.AfterCheck>(this.GetType()))
            {
                iocHandle.Invoke(this, dmo);
            }
        }

        protected virtual void beforeCheck(T dmo)
        {
        }
        /// <summary>
        /// Shared guard for every transition: an exception names both the expected and the actual
        /// state.
        /// </summary>
        private void EnsureBillState(T dmo, NamedValue<NamedValueTemplate.单据状态> expectBillState)
        {
            if (dmo.BillState != expectBillState)
            {
                throw new Exception(string.Format("当前单据状态不是{0}，而是{1},不能执行期望的操作", expectBillState, dmo.BillState));
            }
        }

        private void afterCheck(T dmo)
        {
            BLEventUtil.OnAfterBillCheck(this, new EventArgs<Bill>(dmo));
            AddInternalLog(dmo, "审核");
        }
        /// <summary>
        /// Virtual so a subclass can widen the set of columns written by doCheck and doUnCheck.
        /// </summary>
        protected virtual string[] checkRelFields { get { return _checkRelFields; } }
        protected virtual void doCheck(T dmo)
        {
            dmo.CheckUser_ID = BLContext.User.ID;
            dmo.CheckTime = BLContext.Now;
            dmo.BillState = NamedValueTemplate.单据状态.已审核;
            InnerBLUtil.UpdateEntityProperties(Session, dmo, checkRelFields);
        }

        /// <summary>
        /// Static field of a generic class, so each closed BillBL&lt;T&gt; holds its own array.
        /// </summary>
        private static string[] _checkRelFields = new string[] { "CheckUser_ID", "CheckTime", "BillState" };
        #endregion

        #region 撤销
        /// <summary>
        /// Valid only from 已审核 and returns the bill to 未审核; the before-uncheck event is raised
        /// before any field changes.
        /// </summary>
        public void UnCheck(T dmo)
        {
            EnsureStateSame(dmo);
            EnsureBillState(dmo, NamedValueTemplate.单据状态.已审核);
            EnsureNotLocked(dmo);
            beforeUnCheck(dmo);
            doUnCheck(dmo);
            afterUnCheck(dmo);
            foreach (BillBLIOCs.AfterUnCheck iocHandle in TypeIOCCenter.GetIOCList<BillBLIOCs.AfterUnCheck>(this.GetType()))
            {
                iocHandle.Invoke(this, dmo);
            }
        }
        protected virtual void beforeUnCheck(T dmo)
        {
            BLEventUtil.OnBeforeBillUnCheck(this, new EventArgs<Bill>(dmo));
        }

        private void afterUnCheck(T dmo)
        {
            AddInternalLog(dmo, "撤销");
        }

        /// <summary>
        /// Clears the checker fields and writes the same column set as doCheck, so the nulls reach
        /// the database.
        /// </summary>
        protected virtual void doUnCheck(T dmo)
        {
            dmo.CheckUser_ID = null;
            dmo.CheckTime = null;
            dmo.BillState = NamedValueTemplate.单据状态.未审核;
            InnerBLUtil.UpdateEntityProperties(Session, dmo, checkRelFields);
        }
        #endregion
        #endregion


        #region 完毕
        /// <summary>
        /// Writes only finishRelFiels, leaving other changed properties of dmo unsaved here.
        /// </summary>
        protected virtual void doFinish(T dmo)
        {
            dmo.FinishTime = BLContext.Now;
            dmo.FinishUser_ID = BLContext.User.ID;
            dmo.BillState = NamedValueTemplate.单据状态.已完毕;
            InnerBLUtil.UpdateEntityProperties(Session, dmo, finishRelFiels);
        }

        #region 维持在文件中的原始排序
        /// <summary>
        /// Valid only from 已审核 and moves the bill to 已完毕.
        /// </summary>
        public void Finish(T dmo)
        {
            EnsureStateSame(dmo);
            EnsureBillState(dmo, NamedValueTemplate.单据状态.已审核);
            EnsureNotLocked(dmo);
            doFinish(dmo);
            afterFinish(dmo);

            foreach (BillBLIOCs.AfterFinish iocHandle in TypeIOCCenter.GetIOCList<BillBLIOCs.AfterFinish>(this.GetType()))
            {
                iocHandle.Invoke(this, dmo);
            }
        }

        private void afterFinish(T dmo)
        {
            AddInternalLog(dmo, "完毕");
        }
        #endregion

        protected virtual void doUnFinish(T dmo)
        {
            dmo.FinishTime = null;
            dmo.FinishUser_ID = null;
            dmo.BillState = NamedValueTemplate.单据状态.已审核;
            InnerBLUtil.UpdateEntityProperties(Session, dmo, finishRelFiels);
        }

        #region 维持在文件中的原始排序
        /// <summary>
        /// Reverses Finish: only a bill in 已完毕 may go back to 已审核, with the finish fields cleared.
        /// </summary>
        public void UnFinish(T dmo)
        {
            EnsureStateSame(dmo);
            EnsureBillState(dmo, NamedValueTemplate.单据状态.已完毕);
            EnsureNotLocked(dmo);
            doUnFinish(dmo);
            afterUnFinish(dmo);
            foreach (BillBLIOCs.AfterUnFinish iocHandle in TypeIOCCenter.GetIOCList<BillBLIOCs.AfterUnFinish>(this.GetType()))
            {
                iocHandle.Invoke(this, dmo);
            }
        }
        private void afterUnFinish(T dmo)
        {
            AddInternalLog(dmo, "撤销完毕");
        }

        private static string[] finishRelFiels = new string[] { "FinishTime"
                                                                    , "FinishUser_ID"
                                                                    , "BillState" };
        #endregion
        #endregion


        #region 作废
        static BillBL()
        {
        }

        protected virtual string[] nullifyRelFiels { get { return __nullifyRelFiels; }}
        protected virtual void doNullify(T dmo)
        {
            dmo.NullifyTime = BLContext.Now;
            dmo.NullifyUser_ID = BLContext.User.ID;
            dmo.BillState = NamedValueTemplate.单据状态.已作废;
            InnerBLUtil.UpdateEntityProperties(Session, dmo, nullifyRelFiels);
        }
        /// <summary>
        /// Only an unchecked bill can be nullified. Unlike Check and Finish, no IOC handlers run
        /// here.
        /// </summary>
        public void Nullify(T dmo)
        {
            EnsureStateSame(dmo);
            EnsureBillState(dmo, NamedValueTemplate.单据状态.未审核);
            EnsureNotLocked(dmo);
            doNullify(dmo);
            afterNullify(dmo);
        }

        private void afterNullify(T dmo)
        {
            AddInternalLog(dmo, "作废");
        }
        /// <summary>
        /// Includes NullifyReason, so a reason set on dmo before Nullify is saved along with the
        /// state.
        /// </summary>
        private static string[] __nullifyRelFiels = new string[] { "NullifyTime"
                                                                    , "NullifyUser_ID"
                                                                    , "BillState"
                                                                    , Bill_Fields.NullifyReason};

        protected virtual void doUnNullify(T dmo)
        {
            dmo.NullifyTime = null;
            dmo.NullifyUser_ID = null;
            dmo.BillState = NamedValueTemplate.单据状态.未审核;
            InnerBLUtil.UpdateEntityProperties(Session, dmo, nullifyRelFiels);
        }
        /// <summary>
        /// Returns a nullified bill to 未审核; no lock check is made in this path.
        /// </summary>
        public void UnNullify(T dmo)
        {
            EnsureStateSame(dmo);
            EnsureBillState(dmo, NamedValueTemplate.单据状态.已作废);
            doUnNullify(dmo);
            afterUnNullify(dmo);
        }

        private void afterUnNullify(T dmo)
        {
            AddInternalLog(dmo, "作废还原");
        }
        #endregion

        #region 打印
        #region 维持在文件中的原始排序
        protected override void beforePrint(T dmo)
        {
            base.beforePrint(dmo);
            CheckEnablePrint(dmo);
        }

        /// <summary>
        /// The comparison reads as not (state at or after 已审核), so bills before 已审核 may be printed
        /// or previewed only when DisablePrintNotCheck is off.
        /// </summary>
        private void CheckEnablePrint(T dmo)
        {
            if (dmo.BillState >= NamedValueTemplate.单据状态.已审核 == false)
            {
                B3FrameworksConfig config = new B3FrameworksConfig();
                if (config.DisablePrintNotCheck)
                {
                    throw new Exception("单据未审核不允许打印");
                }
            }
        }
        #endregion

        #region 维持在文件中的原始排序
        protected override void beforePreview(T dmo)
        {
            base.beforePreview(dmo);
            CheckEnablePrint(dmo);
        }
        #endregion
        #endregion

        /// <summary>
        /// Hook interfaces looked up per BL type through TypeIOCCenter. Each receives this BL as
        /// the IDmoContext and the bill after the state change has been written.
        /// </summary>
        public class BillBLIOCs
        {
            public interface AfterCheck
            {
                void Invoke(IDmoContext context, T dmo);
            }

            public interface AfterFinish
            {
                void Invoke(IDmoContext context, T dmo);
            }

            public interface AfterUnCheck
            {
                void Invoke(IDmoContext context, T dmo);
            }

            public interface AfterUnFinish
            {
                void Invoke(IDmoContext context, T dmo);
            }
        }
    }
}

#pragma warning restore 1591
