/*
 * Packs a flat list of sanction entries into rows of three slots each, and unpacks rows back into
 * a flat list. Init fills the ID and name of each slot in input order but never sets the NumberN
 * counts, which stay null until assigned elsewhere. ReInit then emits one tuple per slot whose
 * count is set and non-zero, reading the slots of each row in order one to three.
 */
using System;
using System.Collections.Generic;

namespace QualityAndOrder
{
    /// <summary>
    /// 奖惩信息分批处理实体类
    /// </summary>
    class SanctionSplit3Part
    {
        #region 属性

        /// <summary>
        /// 奖惩（通知）编号1
        /// </summary>
        public long Sanction_ID1 { get; set; }
        /// <summary>
        /// 优秀项目/异常项编号1
        /// </summary>
        public long AbnormalItem_ID1 { get; set; }
        /// <summary>
        /// 优秀项目/异常项名称1
        /// </summary>
        public string AbnormalItem_Name1 { get; set; }
        /// <summary>
        /// 数量1
        /// </summary>
        public int? Number1 { get; set; }

        /// <summary>
        /// 奖惩（通知）编号2
        /// </summary>
        public long Sanction_ID2 { get; set; }
        /// <summary>
        /// 优秀项目/异常项编号2
        /// </summary>
        public long AbnormalItem_ID2 { get; set; }
        /// <summary>
        /// 优秀项目/异常项名称2
        /// </summary>
        public string AbnormalItem_Name2 { get; set; }
        /// <summary>
        /// 数量2
        /// </summary>
        public int? Number2 { get; set; }

        /// <summary>
        /// 奖惩（通知）编号3
        /// </summary>
        public long Sanction_ID3 { get; set; }
        /// <summary>
        /// 优秀项目/异常项编号3
        /// </summary>
        public long AbnormalItem_ID3 { get; set; }
        /// <summary>
        /// 优秀项目/异常项名称3
        /// </summary>
        public string AbnormalItem_Name3 { get; set; }
        /// <summary>
        /// 数量3
        /// </summary>
        public int? Number3 { get; set; }

        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="list">Item1：奖惩（通知）编号 Item2：优秀项编号/异常项编号 Item3：优秀项目名称/异常项名称</param>
        /// <returns></returns>
        public static List<SanctionSplit3Part> Init(List<Tuple<long, long, string>> list)
        {
            List<SanctionSplit3Part> result = new List<SanctionSplit3Part>();

            // The row count is the entry count divided by three, rounded up: 7 entries give 2
            // remainder 1, so 3 rows, the last holding only slot 1.
            int i = list.Count / 3;
            if (list.Count % 3 != 0)
            {
                i++;
            }

            for (int x = 0; x < i; x++)
            {
                SanctionSplit3Part model = new SanctionSplit3Part();
                result.Add(model);

                // Row x starts at entry 3x, so the third row of 7 entries starts at index 6.
                int y = x * 3;
                var t = list[y];
                model.Sanction_ID1 = t.Item1;
                model.AbnormalItem_ID1 = t.Item2;
                model.AbnormalItem_Name1 = t.Item3;

                y++;
                // Reaching the end of the input leaves the remaining slots of this row at their
                // defaults: ID 0, name null, count null. This can only happen in the last row.
                if (y == list.Count)
                {
                    break;
                }

                t = list[y];
                model.Sanction_ID2 = t.Item1;
                model.AbnormalItem_ID2 = t.Item2;
                model.AbnormalItem_Name2 = t.Item3;

                y++;
                if (y == list.Count)
                {
                    break;
                }

                t = list[y];
                model.Sanction_ID3 = t.Item1;
                model.AbnormalItem_ID3 = t.Item2;
                model.AbnormalItem_Name3 = t.Item3;
            }

            return result;
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        /// <param name="list"></param>
        /// <returns>Item1：奖惩（通知）编号 Item2：优秀项编号/异常项编号 Item3：优秀项目名称/异常项名称 Item4：数量</returns>
        public static List<Tuple<long, long, string, int>> ReInit(List<SanctionSplit3Part> list)
        {
            // Output order follows the rows, then the slots within each row, which matches the
            // order in which Init consumed its input.
            List<Tuple<long, long, string, int>> result = new List<Tuple<long, long, string, int>>();

            foreach (var model in list)
            {
                Tuple<long, long, string, int> t;

                // A null count is treated as zero and the slot is dropped; Value cannot throw here
                // because the check has already ruled out null.
                if ((model.Number1 ?? 0) != 0)
                {
                    t = new Tuple<long, long, string, int>(model.Sanction_ID1, model.AbnormalItem_ID1, model.AbnormalItem_Name1, model.Number1.Value);
                    result.Add(t);
                }

                // Init leaves Sanction_ID2 at 0 when the input ran out after slot 1, so a zero ID
                // marks the end of the filled slots.
                if (model.Sanction_ID2 == 0)
                {
                    break;
                }

                if ((model.Number2 ?? 0) != 0)
                {
                    t = new Tuple<long, long, string, int>(model.Sanction_ID2, model.AbnormalItem_ID2, model.AbnormalItem_Name2, model.Number2.Value);
                    result.Add(t);
                }

                // The same end marker applies to slot 3, which is left at 0 when the input ran out
                // after slot 2.
                if (model.Sanction_ID3 == 0)
                {
                    break;
                }

                if ((model.Number3 ?? 0) != 0)
                {
                    t = new Tuple<long, long, string, int>(model.Sanction_ID3, model.AbnormalItem_ID3, model.AbnormalItem_Name3, model.Number3.Value);
                    result.Add(t);
                }
            }

            return result;
        }
    }
}
