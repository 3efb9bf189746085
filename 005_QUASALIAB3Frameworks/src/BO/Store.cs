/*
 * Defines a warehouse as an organization base info with a unique, non-null code of up to 50
 * characters, an optional accounting unit and stock-handling flags. The class-level DBCColumn
 * makes the inherited Name column non-null with an empty default and no uniqueness.
 * AccountingUnit_ID is edited through a tree combo box limited to authorised units and shows
 * AccountingUnit_Name, which is read from AccountingUnit.Name by joining on that ID. In the
 * database, sale use defaults to on, while cargo-space management, negative stock and FIFO default
 * to off.
 */
using System;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.BO.NamedValueTemplate;
using Forks.Utils;
using Forks.EnterpriseServices.DomainObjects2;

using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.Attributes;
using FendaVan.WebControls2;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 仓库
    /// </summary>
    [Serializable]
    [DmoTypeID(128, 5)]
    [Forks.EnterpriseServices.LogicName("仓库")]
    [DBCColumn("Name", Unique = false, AllowNull = false, DefaultValue = "")]
    [DFClass]
    [EditUrl("~/B3Frameworks/BaseInfos/Store_/StoreEdit.aspx")]
    public class Store : OrganizationBaseInfo, IWithCodeBaseInfo, IWithinAccountingUnit, IWithinDomain
    {
        /// <summary>
        /// 编码
        /// </summary>
        [DFNotEmpty]
        [Forks.EnterpriseServices.LogicName("编码")]
        [DbColumn(DbType = System.Data.SqlDbType.NVarChar, AllowNull = false, Length = 50, Unique = true)]
        public String Code { get; set; }

        /// <summary>
        /// 会计单位
        /// </summary>
        [DFDataKind("授权会计单位")]
        [Forks.EnterpriseServices.LogicName("会计单位")]
        [DFExtProperty("DisplayField", "AccountingUnit_Name")]
        [DFExtProperty("WebControlType", DFEditControl.TreeViewComboBox)]
        [DFExtProperty("QueryDataKind", "授权会计单位全部")]
        public Nullable<Int64> AccountingUnit_ID { get; set; }
        /// <summary>
        /// 会计单位
        /// </summary>
        [Forks.EnterpriseServices.LogicName("会计单位")]
        [Join("AccountingUnit_ID", "ID")]
        [ReferenceTo(typeof(QUASALIA.B3Frameworks.BO.AccountingUnit), "Name")]
        public String AccountingUnit_Name { get; set; }

        /// <summary>
        /// 启用货位管理
        /// </summary>
        [Forks.EnterpriseServices.LogicName("启用货位管理")]
        [DbColumn(DefaultValue = false)]
        public Boolean CargoSpaceManageEnabled { get; set; }

        /// <summary>
        /// 用于销售
        /// </summary>
        [Forks.EnterpriseServices.LogicName("用于销售")]
        [DbColumn(DefaultValue = true)]
        public bool ForSale { get; set; }

        /// <summary>
        /// 允许负库存
        /// </summary>
        [Forks.EnterpriseServices.LogicName("允许负库存")]
        [DbColumn(DefaultValue=false)]
        public bool AllowMinusStock { get; set; }

        /// <summary>
        /// 启用先进先出
        /// </summary>
        [Forks.EnterpriseServices.LogicName("启用先进先出")]
        [DbColumn(DefaultValue=false)]
        public bool EnableFIFO { get; set; }

        /// <summary>
        /// Created with the instance and never reassigned by this class, which has no setter for
        /// it, so CargoSpaces does not return null. Its CargoSpace items are those whose Store_ID
        /// equals this store's ID.
        /// </summary>
        CargoSpaceCollection mCargoSpaces = new CargoSpaceCollection();
        /// <summary>
        /// 货位
        /// </summary>
        [OneToMany(typeof(CargoSpace), "ID")]
        [Join("ID", "Store_ID")]
        public CargoSpaceCollection CargoSpaces
        {
            get
            {
                return mCargoSpaces;
            }
        }
    }
}
