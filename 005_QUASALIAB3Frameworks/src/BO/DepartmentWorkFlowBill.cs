/*
 * An abstract bill base that adds department workflow state on top of AccountingUnitBill: the
 * chosen workflow, the current workflow step, the originating department, the submitter, and the
 * last approver with approval and finish times. The name, depth and state-category fields are
 * filled by joins on their matching ID columns, so they only hold values after a load that
 * resolves those joins. Department_TreeName is the one computed member. It is kept out of
 * persistence and returns an assigned value, or else builds an indented label from the
 * department's depth and name.
 */
using System;

using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

using System.Data.SqlClient;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2;
using Forks.EnterpriseServices.DataDictionary;


using System.Xml.Serialization;

using QUASALIA.B3Frameworks.BO;
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 具备部门工作流能力的单据，本类型是个基类，由于单据代码
    /// 生成器不能识别是否基类，所以用abstract进行标示，有点
    /// 名不副实了
    /// </summary>
    [Serializable]
    public abstract class DepartmentWorkFlowBill : AccountingUnitBill
    {

        /// <summary>
        /// true： 标识该单据手动选择了工作流程（可以不选），如果选中了会在此种情况下设置成true ，false标识则由操作人员根据是否为第一次保存单据进行选择
        /// </summary>
        /// <value>手动选择工作流程（可以不选），true则表明操作人员中间触发了选择工作流程的操作。不设置则由操作人员根据是否为第一次保存单据进行选择</value>
        [DbColumn(DefaultValue = false)]
        public bool MarkHandSelectWorkFlow { get; set; }

        /// <summary>
        /// 使用流程
        /// </summary>
        [LogicName("使用流程")]
        public long? DepartmentWorkFlow_ID { get; set; }

        /// <summary>
        /// 流程状态
        /// </summary>
        [LogicName("流程状态")]
        [DbColumn(DefaultValue=0,Index=IndexType.Normal)]
        public long DepartmentWorkFlow_Detail_ID { get; set; }

        /// <summary>
        /// 业务发起部门
        /// </summary>
        /// <value>业务发起部门</value>
        [DFDataKind("授权部门")]
        [DFExtProperty("DisplayField", "Department_TreeName")]
        [DFExtProperty("WebControlType", DFEditControl.RadComboBox )]
        [LogicName("部门")]
        [DbColumn(DefaultValue=0,AllowNull=false,Index=IndexType.Normal)]
        [DFNotEmpty]
        public long? Department_ID { get; set; }



        /// <summary>
        /// 工作流审批提交人ID ：创建单据，第一次保存后的用户就是工作流审批提交人
        /// </summary>
        /// <value>工作流审批提交人ID</value>
        [LogicName("工作流审批提交人")]
        public long? WorkFlowSubmitUser_ID { get; set; }
        /// <summary>
        /// 工作流审批提交人姓名
        /// </summary>
        /// <value>工作流审批提交人姓名</value>
        [Join("WorkFlowSubmitUser_ID", "ID")]
        [ReferenceTo(typeof(FendaVan.WebPluginFramework.WpfUser), "Name")]
        public string WorkFlowSubmitUser_Name { get; set; }


        /// <summary>
        /// 最后审批人的ID：创建单据时是工作流审批提交人，一直到最后一个审批人
        /// </summary>
        /// <value>最后审批人的ID</value>
        [LogicName("审批人")]
        public long? LastWorkFlowUser_ID { get; set; }

        /// <summary>
        /// 最后审批时间: 如果单据创建成功，那么则是发起时间，如果流程中保存的话则是审批的时间
        /// </summary>
        /// <value>最后审批时间</value>
        [LogicName("审批时间")]
        public DateTime? LastWorkFlowTime { get; set; }


        /// <summary>
        /// 工作流结束时间:整个工作流程的结束时间，如果工作流中途否决则是否决的时间，如果正常结束则是最后审批的时间
        /// </summary>
        /// <value>工作流结束时间</value>
        [LogicName("结束时间")]
        public DateTime? WorkFlowFinishTime { get; set; }

        /// <summary>
        /// 工作流程名称
        /// </summary>
        [LogicName("使用流程")]
        [Join("DepartmentWorkFlow_ID", "ID")]
        [ReferenceTo(typeof(DepartmentWorkFlow), "Name")]
        public string DepartmentWorkFlow_Name { get; set; }


        /// <summary>
        /// The name of the current workflow step, read from DepartmentWorkFlow_Detail through
        /// DepartmentWorkFlow_Detail_ID.
        /// </summary>
        [Join("DepartmentWorkFlow_Detail_ID", "ID")]
        [ReferenceTo(typeof(DepartmentWorkFlow_Detail), "Name")]
        [LogicName("流程状态")]
        public string DepartmentWorkFlow_Detail_Name { get; set; }



        /// <summary>
        /// 流程状态分类
        /// </summary>
        [DFDataKind("流程状态分类全部")]
        [LogicName("流程状态分类")]
        [DFExtProperty("WebControlType", DFEditControl.RadComboBox)]
        [Join("DepartmentWorkFlow_Detail_ID", "ID")]
        [ReferenceTo(typeof(DepartmentWorkFlow_Detail), "DepartmentWorkFlowStateCategory_ID")]
        public long? DepartmentWorkFlowStateCategory_ID { get; set; }

        /// <summary>
        /// 流程状态分类名称
        /// </summary>
        [Join("DepartmentWorkFlow_Detail_ID", "ID")]
        [LogicName("流程状态分类")]
        [ReferenceTo(typeof(DepartmentWorkFlow_Detail), "DepartmentWorkFlowStateCategory_Name")]
        public string DepartmentWorkFlowStateCategory_Name { get; set; }


        /// <summary>
        /// 发起部门名称
        /// </summary>
        [ReferenceTo(typeof(Department), "Name")]
        [Join("Department_ID", "ID")]
        [LogicName("发起部门")]
        public string Department_Name { get; set; }
        
        /// <summary>
        /// NonDmoProperty keeps this value out of storage. The Department_ID combo box uses it as
        /// its display field.
        /// </summary>
        [NonDmoProperty]
        public string Department_TreeName
        {
            get {
                // A null or empty stored value falls back to the computed label. Assigning an
                // empty string therefore restores the computed form.
                if (String.IsNullOrEmpty(mDepartment_TreeName))
                {
                    // With Department_Depth 2 and Department_Name "Sales", the result is
                    // TreeUtil.GetTreePrefix(2) followed by "Sales". This relies on both joined
                    // fields having been loaded.
                    return QUASALIA.B3Frameworks.Utils.TreeUtil.GetTreePrefix(Department_Depth) + Department_Name;
                }
                return mDepartment_TreeName;
            }
            set {
                mDepartment_TreeName = value;
            }
        }
        /// <summary>
        /// Starts as empty, so the getter computes the label until a non-empty value is assigned.
        /// </summary>
        private string mDepartment_TreeName = String.Empty;
        /// <summary>
        /// 发起部门深度
        /// </summary>
        [Join("Department_ID", "ID")]
        [LogicName("部门深度")]
        [ReferenceTo(typeof(Department), "Depth")]
        public int? Department_Depth { get; set; }

        /// <summary>
        /// 最后审批人名称
        /// </summary>
        [ReferenceTo(typeof(FendaVan.WebPluginFramework.WpfUser), "Name")]
        [Join("LastWorkFlowUser_ID", "ID")]
        [LogicName("审批人")]
        public string LastWorkFlowUser_Name { get; set; }

    }
}
