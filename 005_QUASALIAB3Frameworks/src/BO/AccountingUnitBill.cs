/*
 * Abstract base for domain bills that belong to one accounting unit. It adds the unit's ID and a
 * display name read through a join. The class-level attribute marks AccountingUnit_ID as the
 * organization-limiting key, and the ID property tells forms which data kinds to use when editing
 * and when querying.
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
    [OrganizationLimitedDmo("AccountingUnit_ID", typeof(AccountingUnit))]
    public abstract class AccountingUnitBill : DomainBill, IAccountingUnitBill
    {
        #region 特性字段
        private long? _accountingUnit_ID;
        private string _accountingUnit_Name;
        #endregion

        #region 数据表的列属性
        /// <summary>
        /// 会计单位
        /// </summary>
        [LogicName("会计单位")]
        [DbColumn(AllowNull = false, DefaultValue = 0)]
        [DFDataKind("授权会计单位")]
        [DFExtProperty("QueryDataKind", "授权会计单位全部")]
        [DFNotEmpty]
        [DFExtProperty("DisplayField", "AccountingUnit_Name")]
        public long? AccountingUnit_ID
        {
            get
            {
                return this._accountingUnit_ID;
            }
            set
            {
                this._accountingUnit_ID = value;
            }
        }

        /// <summary>
        /// Filled by joining AccountingUnit_ID to AccountingUnit.ID and reading Name. Setting it
        /// does not change which unit the bill points to.
        /// </summary>
        [DFPrompt("会计单位")]
        [JoinAttribute("AccountingUnit_ID", "ID")]
        [ReferenceTo(typeof(AccountingUnit), "Name")]
        public string AccountingUnit_Name
        {
            get
            {
                return this._accountingUnit_Name;
            }
            set
            {
                this._accountingUnit_Name = value;
            }
        }
        #endregion
    }
}
