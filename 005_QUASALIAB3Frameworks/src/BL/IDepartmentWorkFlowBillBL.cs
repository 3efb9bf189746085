/*
 * Workflow contract for department bills, built on the domain bill operations and the bill
 * callback hook. A bill enters a workflow and moves forward or back to a given end state. It can
 * also be reset, and its workflow is chosen either by ID or automatically when more than one
 * applies.
 */
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.BL
{
    public interface IDepartmentWorkFlowBillBL<T>:IDomainBillBL<T>,IBillMessageCallbackBL where T: DepartmentWorkFlowBill, new()
    {

        void EnterWorkFlow(T dmo);

        [LogicName("确定")]
        [BLEventsEnabled]
        void Forward ([BLEventsVar("dmo")]  T dmo,long endStateID);

        [LogicName("退回")]
        [BLEventsEnabled]
        void Backward([BLEventsVar("dmo")]   T dmo, long endStateID);

        void AddBackReason(long dmoID, string msg);

        [LogicName("重置")]
        void Reset([BLEventsVar("dmo")]  T dmo);

        [LogicName("选择工作流")]
        void SelectWorkFlow(T dmo, long workFlowID);

        [LogicName("自动选择工作流")]
        [BLEventsEnabled]
        void AutoSelectWorkFlowWhereMoreThanOne([BLEventsVar("dmo")]  T dmo);

    }
}
