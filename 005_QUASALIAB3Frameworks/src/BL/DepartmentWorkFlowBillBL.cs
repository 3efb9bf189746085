/*
 * Runs a department-scoped approval workflow for bills. On save, a bill that has not been
 * submitted gets a workflow chosen by searching the department tree. The bill then moves between
 * the workflow's detail nodes through Forward, Backward, Reset or the System* shortcuts, and each
 * move is logged and then handed to ChangeWorkFlowState. DepartmentWorkFlow_Detail_ID holds the
 * current node: 0 means not submitted, and -1 is the end marker at which the bill is checked and
 * its reminder messages are removed. Hooks and message callbacks re-enter the workflow through the
 * bill's own inner BL.
 */
namespace QUASALIA.B3Frameworks.BL
{
    using QUASALIA.B3Frameworks.BO;
    using QUASALIA.B3Frameworks.Utils;
    using Forks.EnterpriseServices.BusinessInterfaces;
    using Forks.EnterpriseServices.DomainObjects2;
    using Forks.EnterpriseServices.DomainObjects2.DQuery;
    using Forks.EnterpriseServices.SqlDoms;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using FendaVan.WebPluginFramework;
    using NamedValueTemplate = QUASALIA.B3Frameworks.BO.NamedValueTemplate;

    /// <summary>
    /// 部门工作流单据BL
    /// </summary>
    /// <typeparam name="T">这个要求继承DepartmentWorkFlowBill</typeparam>
    public abstract partial class DepartmentWorkFlowBillBL<T> : DomainBillBL<T>, IBillMessageCallbackBL where T: DepartmentWorkFlowBill, new()
    {
        protected override string[] nullifyRelFiels
        {
            get { return __nullifyRelFiels; }
        }
        /// <summary>
        /// Five property names returned through nullifyRelFiels to the base nullify logic;
        /// DepartmentWorkFlow_Detail_ID is in the list, matching the reset to 0 done in doNullify.
        /// </summary>
        private static string[] __nullifyRelFiels = new string[5] { "NullifyTime", "NullifyUser_ID", "BillState", "NullifyReason", "DepartmentWorkFlow_Detail_ID" };

        /// <summary>
        /// 根据单据选择的工作流开启工作流
        /// </summary>
        /// <param name="dmo">需进入工作流的单据</param>
        /// <exception cref="System.Exception"></exception>
        public void EnterWorkFlow(T dmo)
        {
            // Entry requires a chosen workflow and a bill still at node 0; a second submission is
            // rejected.
            if (!dmo.DepartmentWorkFlow_ID.HasValue)
            {
                throw new Exception("单据未选择任何工作流");
            }
            if (dmo.DepartmentWorkFlow_Detail_ID != 0)
            {
                throw new Exception("当前单据已提交到工作流");
            }
            // The workflow is reloaded by ID because it may have been deleted since it was
            // selected; its first detail becomes the entry node.
            DepartmentWorkFlow wf = this.Session.GetSingleDmo<DepartmentWorkFlow>(new Tuple<string, object>("ID", dmo.DepartmentWorkFlow_ID));
            if (wf == null)
            {
                throw new Exception(string.Format("工作流NO.{0}已不存在", dmo.DepartmentWorkFlow_ID));
            }
            if (!wf.Details.Any<DepartmentWorkFlow_Detail>())
            {
                throw new Exception("未在工作流上定义任何流程");
            }
            //获得该入口
            Forward(dmo, wf.Details.First().ID);
        }

        /// <summary>
        /// Every BeforeSelectWorkFlow hook registered for the runtime BL type runs before the value
        /// is written, so a hook that throws stops the change; only DepartmentWorkFlow_ID is
        /// persisted.
        /// </summary>
        public void SelectWorkFlow(T dmo, long workFlowID)
        {
            foreach (DepartmentWorkFlowBillBLIOCs.BeforeSelectWorkFlow ioc in TypeIOCCenter.GetIOCList<DepartmentWorkFlowBillBLIOCs.BeforeSelectWorkFlow>(this.GetType()))
            { ioc.Invoke(this, dmo, workFlowID); }
            dmo.DepartmentWorkFlow_ID = workFlowID;
            this.Session.UpdateEntityProperties(dmo, "DepartmentWorkFlow_ID");
        }

        /// <summary>
        /// Derives the starting department from the employee. If the employee has no department,
        /// Department_ID stays null, and beforeSave later rejects the bill.
        /// </summary>
        protected override void doInitNewDmo(T dmo)
        {
            base.doInitNewDmo(dmo);
            if (dmo.Employee_ID != null)
            {
                //填充发起部门
                dmo.Department_ID = this.Session.GetDmoPropertyByID<Employee, long?>("Department_ID", dmo.Employee_ID.Value);

                if (dmo.Department_ID != null)
                {
                    var department = this.Session.GetSingleDmo<Department>("ID", dmo.Department_ID);
                    if (department == null)
                    {
                        throw new Exception(string.Format("员工No.{0}:{1}上的部门已不存在，请重新设置", dmo.Employee_ID, dmo.Employee_Name));
                    }
                    // ID, depth and name are copied from the loaded record so the bill matches the
                    // current department row.
                    dmo.Department_ID = department.ID;
                    dmo.Department_Depth = department.Depth;
                    dmo.Department_Name = department.Name;
                }
            }
        }

        /// <summary>
        /// Any non-zero node, including -1, is sent back to 0 and its reminders are cleared before
        /// the base nullify runs.
        /// </summary>
        protected override void doNullify(T dmo)
        {
            if (dmo.DepartmentWorkFlow_Detail_ID != 0)
            {
                dmo.DepartmentWorkFlow_Detail_ID = 0;
                DeleteRemindMessage(dmo);
            }
            base.doNullify(dmo);
        }


        /// <summary>
        /// 确保单据的工作流程都能被操作
        /// </summary>
        /// <param name="dmo"></param>
        protected void EnsureWorkFlowEnabled(T dmo)
        {
            // Runs the base state and lock checks first, then blocks every workflow move on
            // nullified bills.
            this.EnsureStateSame(dmo);
            EnsureNotLocked(dmo);
            if (dmo.BillState == NamedValueTemplate.单据状态.已作废)
            {
                throw new Exception("当前单据已作废不能执行操作");
            }
        }

        /// <summary>
        /// 使单据向下个状态流转
        /// </summary>
        /// <param name="endStateID"></param>
        public void Forward(T dmo, long endStateID)
        {
            // The log is written before the state changes, so it records the old node name and
            // then the new one.
            this.EnsureWorkFlowEnabled(dmo);
            this.AddLog("确定", dmo, endStateID);
            // First submission: reminders stored under the same key are cleared first, so a
            // resubmitted bill does not pile up notices, and then the creator is told the bill was
            // submitted.
            if (dmo.DepartmentWorkFlow_Detail_ID == 0)//如果是起始单据需新增消息通知提交人流程已启动
            {
                if (dmo.CreateUser_ID == null || dmo.CreateUser_ID == 0)
                {
                    throw new Exception("单据的创建人不能为空");
                }
                // For example, bill type 12 and bill 345 give the key "RemindUserMessage_12_345".
                string dependOn = GetWorkFlowRemindUserMessageDependOn((short)mDmoTypeID, dmo.ID);
                var userMessageBL = BIFactory.Create<IUserMessageBL>(this);
                userMessageBL.CleanByDependOn(dependOn);

                RemindUserMessage msg = new RemindUserMessage();
                msg.TargetDmoTypeID = (short)mDmoTypeID;
                msg.DependOn = dependOn;
                msg.TargetDmoID = dmo.ID;
                msg.Text = string.Format("{0}NO.{1} 提交审批成功，请等待审批完成", mDFInfo.LogicName, dmo.ID);

                userMessageBL.Insert(BLContext.User.ID, new long[] { dmo.CreateUser_ID.Value }, msg);
            }

            // Reaching -1 runs the inner BL's Check on the bill and then removes its reminders,
            // before the state is changed.
            if (endStateID == -1)
            {
                var billBL = this.CreateSelfInnerBillBL();
                //这里已经做了合法性验证
                billBL.Check(dmo);
                DeleteRemindMessage(dmo);
            }
            this.ChangeWorkFlowState(dmo, endStateID);
        }
        /// <summary>
        /// 删除这个单据的所有待办消息
        /// </summary>
        /// <param name="dmo"></param>
        private void DeleteRemindMessage(T dmo)
        {
            string dependOn = GetWorkFlowRemindUserMessageDependOn((short)mDmoTypeID, dmo.ID);
            var userMessageBL = BIFactory.Create<IUserMessageBL>(this);
            userMessageBL.CleanByDependOn(dependOn);
        }

        /// <summary>
        /// The key is built only from bill type and bill ID, so every reminder for one bill shares
        /// it, and DeleteRemindMessage clears them all at once.
        /// </summary>
        private string GetWorkFlowRemindUserMessageDependOn(short billTypeID, long billID)
        {
            return string.Format("RemindUserMessage_{0}_{1}", billTypeID, billID);
        }

        /// <summary>
        /// 允许自动完成工作流
        /// </summary>
        /// <param name="dmo"></param>
        public void SystemForward(T dmo, long endStateID)
        {
            // Bills already at -1 are ignored. The rest runs inside WpfInternalUserScope.
            if (dmo.DepartmentWorkFlow_Detail_ID == -1) { return; }
            using (new WpfInternalUserScope())
            {
                var wf = this.Session.GetSingleDmo<DepartmentWorkFlow>(new Tuple<string, object>("ID", dmo.DepartmentWorkFlow_ID));
                if (endStateID == -1)
                {
                    Forward(dmo, endStateID);
                }
                else
                {
                    List<long> detailIDList = new List<long>();
                    bool start = false;
                    bool hasEnd = false;
                    // Collects the nodes after the current one, up to and including the end node.
                    // For example, with details 10, 11, 12, 13, current 11 and end 13, the list is
                    // [12, 13]. The end check comes before the current check, so an end equal to
                    // the current node, or one placed earlier, stops the loop before start is set
                    // and raises the first error. A bill at 0 also fails here unless a detail has
                    // ID 0.
                    foreach (var item in wf.Details)
                    {
                        //从当前节点到结束节点的间隔序号
                        if (start)
                        {
                            detailIDList.Add(item.ID);
                        }
                        if (item.ID == endStateID)
                        {
                            hasEnd = true;
                            break;
                        }
                        if (item.ID == dmo.DepartmentWorkFlow_Detail_ID)
                        {
                            start = true;
                        }
                    }
                    if (!start)
                    {
                        throw new Exception(string.Format("当前工作流状态{0}已不在工作流定义中存在", dmo.DepartmentWorkFlow_Detail_ID));
                    }
                    if (!hasEnd)
                    {
                        throw new Exception(string.Format("结束状态{0}不在当前状态之后或没有在部门工作流{1}中定义", endStateID, wf.Name));
                    }


                    // Each step goes through Forward, so every intermediate node gets its own
                    // checks and log entry.
                    foreach (var item in detailIDList)
                    {
                        this.Forward(dmo, item);
                    }
                }
            }
        }

        /// <summary>
        /// 直接完成工作流
        /// </summary>
        /// <param name="dmo"></param>
        /// <param name="endStateName"></param>
        public void SystemForwardByName(T dmo, string endStateName)
        {
            // First throws when no detail has that name, so the end marker -1 cannot be reached by
            // name.
            var wf = this.Session.GetSingleDmo<DepartmentWorkFlow>(new Tuple<string, object>("ID", dmo.DepartmentWorkFlow_ID));
            long id = wf.Details.First(item => item.Name == endStateName).ID;
            SystemForward(dmo, id);
        }

        /// <summary>
        /// The log detail has the form "fromName-&gt;toName", for example "Draft-&gt;Manager".
        /// </summary>
        private void AddLog(string operate, T minDmo, long endStateID)
        {
            AddInternalLog(minDmo, "工作流" + operate, string.Format("{0}->{1}", GetDepartmentWorkFlowDetailName(minDmo.DepartmentWorkFlow_Detail_ID), GetDepartmentWorkFlowDetailName(endStateID)));
        }

        private string GetDepartmentWorkFlowDetailName(long detailID)
        {
            // When the name lookup gives null, for example for 0 or -1, the raw number is shown
            // instead.
            return this.Session.GetDmoPropertyByID<DepartmentWorkFlow_Detail, string>("Name", detailID) ?? detailID.ToString();
        }

        /// <summary>
        /// 表示这个工作流需要微信审核
        /// </summary>
        protected virtual bool HasWorkFlowWeChatApproveFeature { get { return false; } }

        /// <summary>
        /// 重置一下审批人，使审批人都是具有当前部门权限的
        /// </summary>
        /// <param name="dmo"></param>
        /// <param name="userIDList"></param>
        private void ResetDepartmentApprovers(T dmo, ref long[] userIDList)
        {
            // Only when the global flag is set does this narrow userIDList to users linked to the
            // department's organization. With organization 0 the list is left unchanged, and the
            // result may be empty.
            if (GlobalFlags.get("部门工作流的审批人没有部门权限", false))
            {
                long orgID = this.Session.GetDmoProperty<Department, long>("Organization_ID", new Tuple<string, object>("ID", dmo.Department_ID.Value));

                if (orgID != 0)
                {
                    //有任意一个人员属于这个组织，则提取他
                    DQueryDom select = new DQueryDom(new JoinAlias(typeof(DomainUser_Rel_Organization)));

                    var user = select.EJoin<DomainUser>();
                    select.Columns.Add(DQSelectColumn.Field("User_ID", user));
                    select.Where.Conditions.Add(DQCondition.EQ("Organization_ID", orgID));
                    // Filters on the passed-in users, so the result can only shrink the list,
                    // never add to it.
                    select.Where.Conditions.Add(DQCondition.InList(DQExpression.Field(user, "User_ID"), userIDList.Select(item => DQExpression.Value(item)).ToArray()));
                    var list = select.EExecuteList<long>(this.Session);

                    userIDList = list.ToArray();
                }
            }
        }
        /// <summary>
        /// Uses a different prefix from the reminder key, so cleaning one kind of message leaves
        /// the other in place.
        /// </summary>
        private static string GetWorkFlowToDoMessageDependOn(short billTypeID, long billID)
        {
            return string.Format("DepartmentWorkFlow_{0}_{1}", billTypeID, billID);
        }

        /// <summary>
        /// 退回操作
        /// </summary>
        /// <param name="dmo"></param>
        /// <param name="endStateID"></param>
        public void Backward(T dmo, long endStateID)
        {
            // Applies the same checks and logging as Forward but sends no messages and runs no
            // Check.
            this.EnsureWorkFlowEnabled(dmo);
            this.AddLog("退回", dmo, endStateID);
            this.ChangeWorkFlowState(dmo, endStateID);
        }
        /// <summary>
        /// 添加退回原因
        /// </summary>
        /// <param name="dmoID"></param>
        /// <param name="msg"></param>
        public void AddBackReason(long dmoID, string msg)
        {
            // Stored as a DmoComment keyed by bill type and ID, under the current user and time.
            // The bill itself is not loaded or validated.
            DmoComment comment = new DmoComment()
            {
                BillType = (short)mDmoTypeID,
                BillID = dmoID,
                User_ID = BLContext.User.ID,
                Time = BLContext.Now,
                Content = string.Format("退回原因：{0}", msg)
            };

            this.Session.Insert(comment);
        }

        /// <summary>
        /// 重置该单据，将该单据重置到草稿状态
        /// </summary>
        /// <param name="minDmo"></param>
        public void Reset(T minDmo)
        {
            // Skips EnsureWorkFlowEnabled. It logs, clears reminders and returns the bill to node
            // 0, where beforeSave will again choose a workflow automatically.
            this.AddLog("重置", minDmo, 0);
            DeleteRemindMessage(minDmo);
            this.ChangeWorkFlowState(minDmo, 0);
        }


        /// <summary>
        /// Adds the workflow fields to the base minimal property list so partly loaded bills still
        /// carry what these methods read.
        /// </summary>
        protected override List<string> MinDmoProperties
        {
            get
            {
                var returnV = base.MinDmoProperties;
                returnV.Add("DepartmentWorkFlow_ID");
                returnV.Add("DepartmentWorkFlow_Detail_ID");
                returnV.Add("MarkHandSelectWorkFlow");
                returnV.Add("Department_ID");
                return returnV;
            }
        }

        /// <summary>
        /// Holds the hook interfaces looked up through TypeIOCCenter; BeforeSelectWorkFlow is
        /// called from SelectWorkFlow.
        /// </summary>
        public class DepartmentWorkFlowBillBLIOCs
        {
            public interface BeforeSelectWorkFlow
            {
                void Invoke(IDmoContext context, T dmo, long workFlowID);
            }
        }


        /// <summary>
        /// A department is required on every save. While the bill is at node 0,
        /// DepartmentWorkFlow_ID is recomputed on each save, replacing any earlier value.
        /// </summary>
        protected override void beforeSave(T dmo)
        {
            base.beforeSave(dmo);
            if (dmo.Department_ID == null)
            {
                throw new Exception("发起部门不能为空");
            }
            if (dmo.DepartmentWorkFlow_Detail_ID == 0)
            {
                AutoSelectDepartmentWorkFlowID(dmo);
            }
        }
        /// <summary>
        /// 自动选择部门工作流
        /// </summary>
        /// <param name="dmo"></param>
        private void AutoSelectDepartmentWorkFlowID(T dmo)
        {
            // Without a bill type there is nothing to match against, so the current value is kept.
            if (!mDmoTypeID.HasValue) { return; }
            long deptID = dmo.Department_ID.Value;

            Department dept = this.Session.GetSingleDmo<Department>("ID", deptID);
            if (dept == null)
            {
                throw new Exception("部门可能不存在");
            }

            //查找数据库中本类型的工作流表现值
            JoinAlias wfAlias = new JoinAlias(typeof(DepartmentWorkFlow));
            JoinAlias dept_alias = new JoinAlias(typeof(Department));
            DQueryDom select = new DQueryDom(wfAlias);
            JoinAlias billType_alias = new JoinAlias(typeof(DepartmentWorkFlow_BillType));
            select.From.AddJoin(JoinType.InnerJoin, new DQDmoSource(billType_alias), DQCondition.EQ(billType_alias, "DepartmentWorkFlow_ID", wfAlias, "ID"));
            select.From.AddJoin(JoinType.CrossJoin, new DQDmoSource(dept_alias), DQCondition.EQ(dept_alias, "ID", wfAlias, "Department_ID"));
            // Builds the IDs that GetTreeDeepID gives for levels 1 through Depth; a department at
            // depth 3 yields three IDs to match against.
            int depth = dept.Depth;
            List<long> checkIDList = new List<long>(depth);
            for (int index = 1; index <= depth; index++)
            {
                checkIDList.Add(dept.GetTreeDeepID(index));
            }
            select.Where.Conditions.EFieldInList(DQExpression.Field(dept_alias, "ID"), checkIDList);
            // Only workflows whose BillState is at least approved and that are bound to this bill
            // type count.
            select.Where.Conditions.Add(DQCondition.GreaterThanOrEqual("BillState", NamedValueTemplate.单据状态.已审核));
            select.Where.Conditions.Add(DQCondition.EQ(billType_alias, "BillType", mDmoTypeID));
            // Rows are ordered by department Depth with the flag true, and at most two are read.
            // Two rows are enough to tell a single match from a tie.
            select.OrderBy.Expressions.Add(DQOrderByExpression.Create(dept_alias, "Depth", true));
            select.Columns.Add(DQSelectColumn.Field("ID"));
            select.Columns.Add(DQSelectColumn.Field("Depth", dept_alias));
            select.Range = SelectRange.Top(2);
            var dmoArray = select.EExecuteList<long, int>(Session);
            // Exactly one match is used directly.
            if (dmoArray.Count == 1)
            {
                dmo.DepartmentWorkFlow_ID = dmoArray[0].Item1;
            }
            else if (dmoArray.Count == 2)
            {
                // With two matches, both fields are cleared and the overridable hook may set an ID
                // or a Name. A name is then resolved to an ID, and only if neither produces a
                // result does depth decide.
                var billBL = this.CreateSelfInnerBillBL() as IDepartmentWorkFlowBillBL<T>;
                dmo.DepartmentWorkFlow_ID = null;
                dmo.DepartmentWorkFlow_Name = null;
                billBL.AutoSelectWorkFlowWhereMoreThanOne(dmo);
                if (dmo.DepartmentWorkFlow_ID == null)
                {
                    if (!string.IsNullOrEmpty(dmo.DepartmentWorkFlow_Name))
                    {
                        var wf_id = this.Session.GetDmoProperty<DepartmentWorkFlow, long?>("ID", new Tuple<string, object>("Name", dmo.DepartmentWorkFlow_Name));
                        if (wf_id != null)
                        {
                            dmo.DepartmentWorkFlow_ID = wf_id;
                        }
                    }
                    if (dmo.DepartmentWorkFlow_ID == null)
                    {
                        // Equal depths mean two workflows at the same level, so the bill is marked
                        // for manual selection. Otherwise the first row by the ordering wins.
                        if (dmoArray[0].Item2 == dmoArray[1].Item2)
                        {
                            dmo.MarkHandSelectWorkFlow = true;
                            dmo.DepartmentWorkFlow_ID = null;//提醒用户操作者应该手动选择流程
                        }
                        else
                        {
                            dmo.DepartmentWorkFlow_ID = dmoArray[0].Item1;
                        }
                    }
                }

            }
            else
            {
                // With no matching workflow, the user is left to choose one by hand.
                dmo.DepartmentWorkFlow_ID = null;//提醒用户操作者应该手动选择流程
            }
        }

        /// <summary>
        /// The default does nothing, so the name lookup and depth rules decide.
        /// </summary>
        public virtual void AutoSelectWorkFlowWhereMoreThanOne(T dmo)
        {
        }

        /// <summary>
        /// Handles message callbacks. The parameter must parse as a long node ID, or long.Parse
        /// throws. Unrecognized actions are ignored, and both known actions go through the inner
        /// BL's interface.
        /// </summary>
        public void ExecuteBillCallbackAction(object odmo, string action, string parameter)
        {
            T dmo = odmo as T;
            long endStateID = long.Parse(parameter);


            IDepartmentWorkFlowBillBL<T> self;
            if (action == "工作流审批")
            {
                self = this.CreateSelfInnerBillBL() as IDepartmentWorkFlowBillBL<T>;
                self.Forward(dmo, endStateID);
            }
            else if (action == "工作流退回")
            {
                self = this.CreateSelfInnerBillBL() as IDepartmentWorkFlowBillBL<T>;
                self.Backward(dmo, endStateID);
            }
        }
    }
}
