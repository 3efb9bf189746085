/*
 * Records how many times a weight bill has been hurried, with a count and a time. Besides its own
 * stored columns WeightBill_ID, ToOrderDetail_ID, HurryNumber and Time, four properties are
 * declared as references. B3WeighBill_ID, Supplier_Name and LiveColonyHouse_Name point at
 * WeightBill's B3ID, Supplier_Name and HouseNames columns through WeightBill_ID matched to ID.
 * Order points at OrderDetail's Order column through ToOrderDetail_ID matched to ID.
 */
using System;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 催单记录
    /// </summary>
    [Serializable]
	public class HurryRecord : Base
    {
		/// <summary>
		/// Sets nothing, so HurryNumber starts at 0 and the nullable ids start at null.
		/// </summary>
		public HurryRecord()
		{		
		}			
		
        /// <summary>
        /// WeightBill_ID
        /// </summary>			
		public virtual Int64 WeightBill_ID { get; set; }

        /// <summary>
        /// WeightBill_ID
        /// </summary>	
        [ReferenceTo(typeof(WeightBill), "B3ID")]
        [Join("WeightBill_ID", "ID")]	
		public virtual Int64? B3WeighBill_ID { get; set; }
        
        /// <summary>
        /// Supplier_Name
        /// </summary>	
        [ReferenceTo(typeof(WeightBill), "Supplier_Name")]
        [Join("WeightBill_ID", "ID")]	
		public virtual string Supplier_Name { get; set; }
        
        /// <summary>
        /// HouseNames
        /// </summary>	
        [ReferenceTo(typeof(WeightBill), "HouseNames")]
        [Join("WeightBill_ID", "ID")]	
		public virtual string LiveColonyHouse_Name { get; set; }
        
        /// <summary>
        /// ToOrderDetail_ID
        /// </summary>			
		public virtual Int64? ToOrderDetail_ID { get; set; }

        /// <summary>
        /// ToOrderDetail_ID
        /// </summary>	
        [ReferenceTo(typeof(OrderDetail), "Order")]
        [Join("ToOrderDetail_ID", "ID")]	
		public virtual int? Order { get; set; }
        
        /// <summary>
        /// 催单次数
        /// </summary>			
		public virtual int HurryNumber { get; set; }

        /// <summary>
        /// 时间
        /// </summary>			
		public virtual DateTime Time { get; set; }

	}
}
