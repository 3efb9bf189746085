/*
 * A cargo space is a storage location that belongs to one warehouse. Store_ID is indexed, is
 * chosen in forms from the authorised warehouses, and displays Store_Name, which is read through a
 * join to Store.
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
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3Frameworks.BO;
namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [LogicName("货位")]
    public class CargoSpace : DomainBaseInfo
    {
        [DFDataKind("授权仓库")]
        [DFPrompt("仓库")]
        [DbColumn(Index = IndexType .Normal )]
        [DFExtProperty("DisplayField", "Store_Name")]
        [DFExtProperty("QueryDataKind", "授权仓库全部")]
        public long Store_ID { get; set; }

        /// <summary>
        /// Filled by the join on Store_ID and used as the display text for the Store_ID field.
        /// </summary>
        [Join("Store_ID", "ID")]
        [ReferenceTo(typeof(Store), "Name")]
        [DFPrompt("仓库名称")]
        public string Store_Name { get; set; }
    }

    [Serializable]
    public class CargoSpaceCollection : DmoCollection<CargoSpace>
    { }
}
