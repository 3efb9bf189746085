using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3ClientService.BO
{
	/// <summary>
	/// 销售出库档主档
	/// </summary>
    [DFClass]
    [Serializable]
	public class SaleOutStore : GoodsDetail
    {
		/// <summary>
		/// Customer, store, vehicle and route are held as plain names, not ids. The delivery
		/// address column is limited to 100 characters. LoadTime may be null. The LogicName
		/// attributes supply the display names.
		/// </summary>
		public SaleOutStore()
		{		
		}			
			
        /// <summary>
        /// 销售出库单号
        /// </summary>
        [LogicName("出库单号")]			
		public virtual Int64 SaleOutStore_ID { get; set; }

		/// <summary>
		/// 购货客户
		/// </summary>
        [LogicName("购货客户")]		
		public virtual string Customer_Name { get; set; }

		/// <summary>
		/// 送货地址
		/// </summary>
        [DbColumn(Length = 100)]
        [LogicName("送货地址")]		
		public virtual string DeliverAddress { get; set; }

		/// <summary>
		/// 仓库
		/// </summary>
        [LogicName("仓库")]		
		public virtual string Store_Name { get; set; }

		/// <summary>
		/// 运输车辆
		/// </summary>
        [LogicName("运输车辆")]		
		public virtual string Car { get; set; }

		/// <summary>
		/// 发货时间
		/// </summary>
        [LogicName("发货时间")]		
		public virtual DateTime? LoadTime { get; set; }

		/// <summary>
		/// 单据状态
		/// </summary>
        [LogicName("单据状态")]		
		public virtual string BillState { get; set; }

		/// <summary>
		/// 送货线路
		/// </summary>
        [LogicName("送货线路")]		
		public virtual string DeliverGoodsLine_Name { get; set; }

		/// <summary>
		/// 销售出库明细ID
		/// </summary>
        [LogicName("销售出库明细ID")]		
		public virtual Int64 SaleOutStoreDetail_ID { get; set; }
    }
}
