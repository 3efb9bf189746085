/*
 * Represents one weighing record stored in the local table SegmentationWeightRecord, holding the
 * barcode, goods ID, name and spec, weight, card barcode, BiaoShi and product batch. It can turn
 * itself into JSON for the server. GetDtoJson copies the record into SegmentationWeightRecordDto
 * by matching property names, puts the local ID into Client_ID and serializes the result with
 * Json.NET. The DTO class repeats the record's fields so that this name-based copy lines up.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using BO;
using Newtonsoft.Json;
using AutoMapper;
using Forks.EnterpriseServices.DataForm;

namespace SegmentationWeight.Rpc.Dto
{
    [Serializable]
    [DFClass]
    [MapToTable("SegmentationWeightRecord")]
    public class SegmentationWeightRecord : BO.BO.LocalSyncBase
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string BarCode { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        public long Goods_ID { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string Goods_Name { get; set; }

        /// <summary>
        /// 产品规格
        /// </summary>
        public string Goods_Spec { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight { get; set; }

        /// <summary>
        /// 卡片条码
        /// </summary>
        public string CardBarCode { get; set; }

        /// <summary>
        /// 标识符
        /// </summary>
        public string BiaoShi { get; set; }

        /// <summary>
        /// 产品批次
        /// </summary>
        public string ProductBatch { get; set; }

        #region ISyncLocalToServer 成员

        /// <summary>
        /// Overrides the LocalSyncBase member and returns the JSON text of the record in DTO form.
        /// </summary>
        public override string GetDtoJson()
        {
            // The configuration is rebuilt on every call and registers only this single map.
            var config = new MapperConfiguration(cfg =>
            {
                // AutoMapper pairs members by name, so a field added to the record reaches the DTO
                // only if the DTO declares a property with the same name.
                cfg.CreateMap<SegmentationWeightRecord, SegmentationWeightRecordDto>();
            });
            var mapper = config.CreateMapper();
            var dto = mapper.Map<SegmentationWeightRecordDto>(this);
            // This runs after mapping, so Client_ID always ends up as this record's local ID
            // whatever the mapper set there.
            dto.Client_ID = this.ID;
            // Json.NET writes the DTO's public properties, including those it inherits from
            // SyncBaseDto, such as Client_ID.
            return JsonConvert.SerializeObject(dto);
        }

        #endregion
    }

    /// <summary>
    /// Server-side shape of the record. Its eight properties must keep the record's names for the
    /// mapping above to fill them.
    /// </summary>
    [DFClass]
    public class SegmentationWeightRecordDto : BO.BO.Dtos.SyncBaseDto
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string BarCode { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        public long Goods_ID { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string Goods_Name { get; set; }

        /// <summary>
        /// 产品规格
        /// </summary>
        public string Goods_Spec { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight { get; set; }

        /// <summary>
        /// 卡片条码
        /// </summary>
        public string CardBarCode { get; set; }

        /// <summary>
        /// 标识符
        /// </summary>
        public string BiaoShi { get; set; }

        /// <summary>
        /// 产品批次
        /// </summary>
        public string ProductBatch { get; set; }
    }
}
