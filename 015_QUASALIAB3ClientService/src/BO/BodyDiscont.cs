/*
 * BodyDiscontItem takes ID, Name and Spell from BaseInfo and reads Discont from BodyDiscontRelate,
 * joined where the item's ID equals BodyDiscontRelate.BodyDiscontItem_ID.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 条件列表
    /// </summary>
    [Serializable]
    public class BodyDiscontItem:BaseInfo
    {
        /// <summary>
        /// 条件值
        /// </summary>
        [Join("ID", "BodyDiscontItem_ID")]
        [ReferenceTo(typeof(BodyDiscontRelate), "Discont")]
        public decimal? Discont { get; set; }
    }

    
    /// <summary>
    /// 宰后胴体疾病条件
    /// </summary>
    [Serializable]
    [BOClass]
    [KeyField("BodyDiscontItem_ID")]
    public class BodyDiscontRelate
    {
        /// <summary>
        /// Key field, and the target of the join from BodyDiscontItem.ID.
        /// </summary>
        public long BodyDiscontItem_ID { get; set; }

        public decimal? Discont { get; set; }
    }
   
}
