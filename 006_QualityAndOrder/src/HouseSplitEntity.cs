/*
 * Groups rooms, given as name and code pairs, by the first character of the code, and returns the
 * groups in reverse order of first appearance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualityAndOrder
{
    /// <summary>
    /// 房间分组类
    /// </summary>
    class HouseSplitEntity
    {
        public string Part { get; set; }
        private List<Tuple<string, string>> details = new List<Tuple<string, string>>();
        public List<Tuple<string, string>> Details
        {
            get { return details; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="list">Item1 : 房间名称, Item2 : 房间编码</param>
        /// <returns></returns>
        public static List<HouseSplitEntity> Init(List<Tuple<string, string>> list)
        {
            List<HouseSplitEntity> result = new List<HouseSplitEntity>();

            HouseSplitEntity model;
            foreach (var m in list)
            {
                // Item2 must be non-empty, since its first character is the group key; for
                // example, codes A01 and A03 both land in group A.
                string part = m.Item2[0].ToString();
                model = result.FirstOrDefault(x => x.Part == part);
                if (model == null)
                {
                    model = new HouseSplitEntity { Part = part };
                    result.Add(model);
                }

                model.Details.Add(new Tuple<string, string>(m.Item1, m.Item2));
            }

            // Groups come out last-seen first, so input A01, B02, A03 gives group B then group A,
            // while rows within each group keep their input order.
            result.Reverse();

            return result;
        }
    }
}
