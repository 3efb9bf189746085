/*
 * A serializable data-form transfer object that carries one segmentation weighing record, with
 * plain properties for time, barcode, goods, weight, batch, user and stored flag, on top of
 * ClientSyncBaseDto.
 */
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3ClientService.BO;
using System;
namespace QUASALIA.B3ClientService.Rpcs.BillRpc.SegmentationWeightRecord_
{
	[DFClass]
    [Serializable]
	public class SegmentationWeightRecordDto: ClientSyncBaseDto
    {
				public DateTime CreateTime { get; set; }
				public string BarCode { get; set; }
				public long Goods_ID { get; set; }
				public string Goods_Name { get; set; }
				public string Goods_Spec { get; set; }
				public decimal Weight { get; set; }
				public string ProductBatch { get; set; }
				public string CardBarCode { get; set; }
				public string BiaoShi { get; set; }
				public string CreateUserName { get; set; }
				/// <summary>
				/// This mirrors the IsInStored flag that SegmentationInStoreRecordRpc sets when a
				/// barcode is stored.
				/// </summary>
				public bool IsInStored { get; set; }
				
	}
}
