namespace QUASALIA.B3Frameworks.BL
{
    using System;
    using System.Linq;
    using System.Web.Script.Serialization;
    using Forks.EnterpriseServices.BusinessInterfaces;
    using Forks.EnterpriseServices.DomainObjects2.DQuery;
    using FendaVan.WebPluginFramework;
    using QUASALIA.B3Frameworks.Attributes;
    using QUASALIA.B3Frameworks.BO;
    using QUASALIA.B3Frameworks.Utils;

    public abstract partial class DepartmentWorkFlowBillBL<T>
    {
        /// <summary>
        /// Puts the bill on the step endStateID (0 draft, -1 finished) and hands the to-do messages of the step before
        /// over to the approvers of the new one; with WeChat approval on, each approver also gets an approval request
        /// whose actions forward the bill to the next step or return it to the one before.
        /// </summary>
        protected void ChangeWorkFlowState(T dmo, long endStateID)
        {
            var now = BLContext.Now;
            if (dmo.DepartmentWorkFlow_Detail_ID == 0 && endStateID != 0)
                dmo.WorkFlowSubmitUser_ID = BLContext.User.ID;
            // The flow ends at the end state, or when a bill in the flow goes back to the draft.
            dmo.WorkFlowFinishTime = endStateID == -1 || (endStateID == 0 && dmo.DepartmentWorkFlow_Detail_ID != 0) ? now : (DateTime?)null;
            dmo.DepartmentWorkFlow_Detail_ID = endStateID;
            dmo.LastWorkFlowUser_ID = BLContext.User.ID;
            dmo.LastWorkFlowTime = now;
            this.Session.UpdateEntityProperties(dmo, "DepartmentWorkFlow_Detail_ID", "WorkFlowSubmitUser_ID", "LastWorkFlowUser_ID", "LastWorkFlowTime", "WorkFlowFinishTime");

            short typeID = (short)mDmoTypeID;
            string dependOn = GetWorkFlowToDoMessageDependOn(typeID, dmo.ID);
            var userMessageBL = BIFactory.Create<IUserMessageBL>(this);
            userMessageBL.CleanByDependOn(dependOn);
            if (endStateID <= 0) return;

            long[] userIDList = InnerBLUtil.GetFieldList<DepartmentWorkFlow_User, long>(this.Session,
                q => q.Where.Conditions.Add(DQCondition.EQ("DepartmentWorkFlow_Detail_ID", endStateID)), "User_ID").Distinct().ToArray();
            ResetDepartmentApprovers(dmo, ref userIDList);
            if (userIDList.Length == 0) return;
            string text = string.Format("{0}NO.{1} 等待您审批", mDFInfo.LogicName, dmo.ID);
            userMessageBL.Insert(BLContext.User.ID, userIDList,
                new ToDoUserMessage { TargetDmoTypeID = typeID, TargetDmoID = dmo.ID, DependOn = dependOn, Text = text });

            if (!HasWorkFlowWeChatApproveFeature || !new B3FrameworksConfig().WorkFlowWeChatApproveEnabled.Value) return;
            var wf = this.Session.GetSingleDmo<DepartmentWorkFlow>(new Tuple<string, object>("ID", dmo.DepartmentWorkFlow_ID));
            var externalMessageBL = BIFactory.Create<IExternalMessageBL>(this);
            var userBL = BIFactory.Create<IUserBL>(this);
            string data = new JavaScriptSerializer().Serialize(dmo);
            foreach (var userID in userIDList)
            {
                externalMessageBL.Insert(new ExternalMessage
                {
                    Type = BO.NamedValueTemplate.ExternalMessageType.微信审批,
                    Receiver = userBL.GetByID(userID).Name,
                    Subject = mDFInfo.LogicName + "审批",
                    Content = text,
                    BusinessNo = dmo.Code,
                    ApproveAction = string.Format("{0} {1} 工作流审批 {2}", typeID, dmo.ID, wf.GetNextStateID(endStateID)),
                    RejectAction = string.Format("{0} {1} 工作流退回 {2}", typeID, dmo.ID, wf.GetPrevStateID(endStateID)),
                    Data = data,
                    DataTemplateName = WeChatDataTemplateNameAttribute.GetTemplateName(typeof(T))
                });
            }
        }
    }
}
