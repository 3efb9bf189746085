/*
 * Plain data holders: DropDownSets groups named DropDownSet lists, each holding entries with an
 * ID, Name and Code, and ProductTask carries a goods ID, a name and two decimal quantities. Each
 * list-holding constructor starts Details as an empty list, so it is not null unless a caller
 * assigns null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SegmentationWeight
{
    public class DropDownSets
    {
        public DropDownSets()
        {
            Details = new List<DropDownSet>();
        }
        public List<DropDownSet> Details { get; set; }

        /// <summary>
        /// Static readonly strings shared by all instances, read at run time rather than compiled
        /// in like constants.
        /// </summary>
        public static readonly string 车间 = "车间";
        public static readonly string 单元 = "单元";
        public static readonly string 批次 = "批次";
    }
    public class DropDownSet
    {
        public DropDownSet()
        {
            Details = new List<DropDownSet_Detail>();
        }
        public string Name { get; set; }
        public List<DropDownSet_Detail> Details { get; set; }
    }
    public class DropDownSet_Detail
    {
        public long ID { get; set; }
        public string Name { get; set; }

        public string Code { get; set; }
    }
    public class ProductTask
    {
        public long Goods_ID { get; set; }

        public string Goods_Name { get; set; }
        public decimal Number { get; set; }

        public decimal SecondNumber { get; set; }
    }
}
