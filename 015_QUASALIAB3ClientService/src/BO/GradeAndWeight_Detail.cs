using QUASALIA.B3Frameworks.BO;
using System;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3ClientService.BO
{
    /// <summary>
    /// 分级称重明细档主档
    /// </summary>
    public class GradeAndWeight_Detail : Base
    {
        /// <summary>
        /// Weight, OrderDetail_ID, Order and Date are nullable, while Livestock_ID, Technics and
        /// Time always hold a value. IsDeleted carries NonDmoProperty, so it is kept apart from the
        /// mapped columns. IsDrop and SID default to 0 in the database, so rows written without
        /// them read as not dropped and with SID 0.
        /// </summary>
        public GradeAndWeight_Detail()
        {
        }

        /// <summary>
        /// 序号
        /// </summary>
        public virtual int Index { get; set; }

        /// <summary>
        /// 订单明细档ID
        /// </summary>
        public virtual Int64? OrderDetail_ID { get; set; }

        /// <summary>
        /// 单头序号
        /// </summary>
        public virtual int? Order { get; set; }

        /// <summary>
        /// 日龄
        /// </summary>
        public virtual DateTime? Date { get; set; }

        /// <summary>
        /// 工艺属性
        /// </summary>
        public virtual Int16 Technics { get; set; }

        /// <summary>
        /// 工艺属性
        /// </summary>			
        public virtual string Technics_Name { get; set; }

        /// <summary>
        /// 生物ID
        /// </summary>
        public virtual Int64 Livestock_ID { get; set; }

        /// <summary>
        /// 生物ID
        /// </summary>			
        public virtual string Livestock_Name { get; set; }

        /// <summary>
        /// 体重
        /// </summary>
        public virtual decimal? Weight { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public virtual DateTime Time { get; set; }

        /// <summary>
        /// 数据是否已删除
        /// </summary>
        [NonDmoProperty]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// 客户端中已删除
        /// </summary>
        [DbColumn(DefaultValue=0)]
        public bool IsDrop { get; set; }

        /// <summary>
        /// 是否分段分拣, 1==分段分拣
        /// </summary>
        [DbColumn(DefaultValue=0)]
        public long SID { get; set; }
    }
}
