/*
 * A comment attached to a business bill. The bill is identified by the pair BillType and BillID
 * rather than by a typed reference, so one table serves every bill type. Each comment records its
 * author, time and text of up to 4000 characters. The author's name is joined from WpfUser.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices;
using System.Data.SqlClient;
using System.Xml.Serialization;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 业务单据批注信息
    /// </summary>
    [Serializable]
    [LogicName("对象注释")]
    [DBIndex("IDX_B3Frameworks_DmoComment_Clustered", "BillType", false, 0)]
    [DBIndex("IDX_B3Frameworks_DmoComment_Clustered", "BillID", false, 1)]
    [DBIndexType("IDX_B3Frameworks_DmoComment_Clustered", Forks.EnterpriseServices.DataDictionary.IndexType.Clustered)]
    [DFClass]
    public class DmoComment: Base
    {
        /// <summary>
        /// BillType and BillID together identify the bill. They are the two columns of the
        /// clustered index in that order, so all comments on one bill are stored together.
        /// </summary>
        public short BillType { get; set; }
        public long BillID { get; set; }

        /// <summary>
        /// 批注人
        /// </summary>
        [LogicName("发表人")]
        public long User_ID { get; set; }

        /// <summary>
        /// 批注时间
        /// </summary>
        [LogicName("时间")]
        public DateTime Time { get; set; }

        /// <summary>
        /// 批注内容
        /// </summary>
        [LogicName("注释")]
        [DbColumn(Length=4000,AllowNull=false)]
        public string Content { get; set; }

        /// <summary>
        /// 批注人名称
        /// </summary>
        [LogicName("发表人")]
        [Join("User_ID", "ID")]
        [ReferenceTo(typeof(FendaVan.WebPluginFramework.WpfUser), "Name")]
        public string User_Name { get; set; }
    }
}
