/*
 * Holds one weighing record as a persisted data object: a code, goods ID, name and spec, three
 * decimal weights, a card code, a note, the creator's name, a creation time and a stored flag.
 * Each property reads and writes its own private field without any checks. No weight is derived
 * from another, so keeping them consistent is up to the caller.
 */
using System;
using System.Data;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks;

namespace QUASALIA.B3ClientService.BO
{
    [Serializable]
    public class ByProductWeightRecord : Base
    {
        private string hm;//证件码
        private long hn;//商品编码
        private string ho;//商品名称
        private string hp;//规格
        private decimal hq;//皮重
        private decimal hr;//毛重
        private decimal hs;//净重
        private string ht;//IC卡号
        private string hu;//证件备注
        private string hv;//创建人姓名

        /// <summary>
        /// This starts at the local clock time when the object is constructed. A record whose
        /// CreateTime is never assigned keeps the moment it was created in memory, not the moment
        /// it was saved.
        /// </summary>
        private DateTime mCreateTime = DateTime.Now;

        /// <summary>
        /// 创建日期
        /// </summary>
        [DbColumn(DbType = SqlDbType.DateTime)]
        public DateTime CreateTime
        {
            get
            {
                return mCreateTime;
            }
            set { mCreateTime = value; }
        }

        public string BarCode
        {
            get { return hm; }
            set { hm = value; }
        }

        public long Goods_ID
        {
            get { return hn; }
            set { hn = value; }
        }

        public string Goods_Name
        {
            get { return ho; }
            set { ho = value; }
        }

        public string Goods_Spec
        {
            get { return hp; }
            set { hp = value; }
        }

        /// <summary>
        /// PiWeight, MaoWeight and JingWeight are stored exactly as given. Setting one does not
        /// recompute the others, so JingWeight can disagree with the other two unless the caller
        /// sets all three.
        /// </summary>
        public decimal PiWeight
        {
            get { return hq; }
            set { hq = value; }
        }

        public decimal MaoWeight
        {
            get { return hr; }
            set { hr = value; }
        }

        public decimal JingWeight
        {
            get { return hs; }
            set { hs = value; }
        }

        public string CardBarCode
        {
            get { return ht; }
            set { ht = value; }
        }

        public string BiaoShi
        {
            get { return hu; }
            set { hu = value; }
        }

        public string CreateUserName
        {
            get { return hv; }
            set { hv = value; }
        }

        /// <summary>
        /// 是否已入库（默认为false）
        /// </summary>
        [DbColumn(DefaultValue = false)]
        public bool IsInStored { get; set; }
    }
}
