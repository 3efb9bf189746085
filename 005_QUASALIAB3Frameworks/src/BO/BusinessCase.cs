/*
 * A business case names one main bill type and a list of collaborating bill types. Each row in
 * that list states whether a user may create a new bill of that type, pick an existing one, or
 * both. Child rows point back to their case through BusinessCase_ID, which is joined to the case's
 * ID. The collection type holds those rows under the case.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using System.Xml.Serialization;

using FendaVan.WebControls2;
using Forks.EnterpriseServices.DataForm;
using System.Data.SqlClient;
using QUASALIA.B3Frameworks.Utils;
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 业务方案
    /// </summary>
    [Serializable]
    [LogicName("业务方案")]
    public class BusinessCase: DomainBaseInfo
    {
        /// <summary>
        /// 协作单据类型列表
        /// </summary>
        /// <value>协作单据类型列表</value>
        [Join("ID", "BusinessCase_ID")]
        [OneToMany(typeof(BusinessCase_BillType), "ID")]
        public BusinessCase_BillTypeCollection BillTypes
        {
            get { return this.mBillTypes; }
        }
        /// <summary>
        /// The collection is created together with the object and the property has no setter, so
        /// BillTypes is never null and rows are added or removed in place.
        /// </summary>
        private BusinessCase_BillTypeCollection mBillTypes = new BusinessCase_BillTypeCollection();


        /// <summary>
        /// 主单据类型
        /// </summary>
        [DFDataKind("业务方案主单据类型")]
        [DmoTypeIDFormatAttribute]
        [DFNotEmpty]
        [LogicName("单据类型")]
        public short BillTypeID
        {
            get;
            set;
        }

    }

    /// <summary>
    /// A clustered index on BusinessCase_ID stores the rows of one business case next to each
    /// other.
    /// </summary>
    [DBIndex("IDX_B3Frameworks_BusinessCase_BillType_Clustered", "BusinessCase_ID", false, 0)]
    [DBIndexType("IDX_B3Frameworks_BusinessCase_BillType_Clustered", Forks.EnterpriseServices.DataDictionary.IndexType.Clustered)]
    [Serializable]
    public class BusinessCase_BillType : Base
    {
        /// <summary>
        /// Matches BusinessCase.ID through the Join declared on BillTypes.
        /// </summary>
        public long BusinessCase_ID { get; set; }


        /// <summary>
        /// 协作单据类型ID
        /// </summary>
        [DmoTypeIDFormat]
        [DFDataKind("业务方案协作单据类型")]
        [LogicName("单据类型")]
        public short BillTypeID { get; set; }



        /// <summary>
        /// 是否能新建协作该单据类型
        /// </summary>
        [DbColumn(AllowNull = false, DefaultValue = false)]
        [LogicName("可以新建")]
        public bool EnableNew { get; set; }

        /// <summary>
        /// 是否能选择一个已有的该类型单据
        /// </summary>
        [DbColumn(AllowNull = false, DefaultValue = false)]
        [LogicName("可以选择")]
        public bool EnableSelect { get; set; }


    }
    [Serializable]
    public class BusinessCase_BillTypeCollection : DmoCollection<BusinessCase_BillType>
    { }


}
