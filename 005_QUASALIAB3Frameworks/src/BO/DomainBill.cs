/*
 * Abstract bill that belongs to one domain. On top of Bill it adds the domain ID, a handling
 * employee with a joined display name, and revisit tracking: the ID of the revisit record that
 * produced the bill and a revisited flag. It implements IWithinDomain, and Domain_ID is the
 * property that ties it to a domain. AccountingUnitBill builds on it to add the accounting unit.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using System.Windows;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices;
using FendaVan.WebControls2;
using Forks.Utils;
using QUASALIA.B3Frameworks;
using System.ComponentModel;
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    public abstract class DomainBill : Bill, IWithinDomain
    {
        #region 特性字段
        /// <summary>
        /// Backs Domain_ID. The column is declared non-null, so a bill must have a domain before it
        /// is saved, even though the property type allows null.
        /// </summary>
        private long? _domain_ID;
        private long? _employee_ID;
        private string _employee_Name;
        private long? _revisitRecord_ID;
        /// <summary>
        /// A non-nullable bool whose database default is false, so bills start as not revisited.
        /// </summary>
        private bool _revisited;
        #endregion

        #region 数据表的列属性
        /// <summary>
        /// 板块ID
        /// </summary>
        [LogicName("板块ID")]
        [DbColumn(AllowNull = false)]
        public long? Domain_ID
        {
            get
            {
                return this._domain_ID;
            }
            set
            {
                this._domain_ID = value;
            }
        }

        /// <summary>
        /// 经办人
        /// </summary>
        [LogicName("经办人")]
        [DFExtProperty("WebControlType", DFEditControl.提示框)]
        [DFExtProperty("DisplayField", "Employee_Name")]
        [DFExtProperty("QueryDataKind", "授权员工全部")]
        [DFDataKind("授权员工")]
        public long? Employee_ID
        {
            get
            {
                return this._employee_ID;
            }
            set
            {
                this._employee_ID = value;
            }
        }

        /// <summary>
        /// Resolved by joining Employee_ID to Employee.ID and taking Name. It shares the logic name
        /// "经办人" with the ID property.
        /// </summary>
        [LogicName("经办人")]
        [JoinAttribute("Employee_ID", "ID")]
        [ReferenceTo(typeof(Employee), "Name")]
        public string Employee_Name
        {
            get
            {
                return this._employee_Name;
            }
            set
            {
                this._employee_Name = value;
            }
        }

        /// <summary>
        /// 生成该单据的回访记录ID
        /// </summary>
        [LogicName("回访记录")]
        public long? RevisitRecord_ID
        {
            get
            {
                return this._revisitRecord_ID;
            }
            set
            {
                this._revisitRecord_ID = value;
            }
        }

        /// <summary>
        /// 已回访还是未回访
        /// </summary>
        [LogicName("回访状态")]
        [DFBoolDisplayFormatter("已回访", "未回访")]
        [DbColumn(DefaultValue = false)]
        public bool Revisited
        {
            get
            {
                return this._revisited;
            }
            set
            {
                this._revisited = value;
            }
        }
        #endregion
    }
}
