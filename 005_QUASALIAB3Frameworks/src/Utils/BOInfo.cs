/*
 * Describes one business object type, holding its names, type id, mapped database object and
 * feature flags. It also provides a search predicate over those names and the id, and a conversion
 * to a WordPair for list display.
 */
using System;
using System.Linq;
using FendaVan.WebControls2;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 业务系统支撑表信息
    /// </summary>
    public class BOInfo
    {
        /// <summary>
        /// 是否账务单据，如制证、付款单、收款单、财务分摊
        /// </summary>
        public bool IsAccountingUnitBill { get; set; }

        /// <summary>
        /// 单据的时间字段。主要用于科目汇总。
        /// 只有账务单据才定义这个属性。
        /// </summary>
        public string AccountingUnitBill_TimeField { get; set; }

        /// <summary>
        /// 类型的中文名称
        /// </summary>
        public string LogicName { get; set; }

        /// <summary>
        /// 类型名称的类型的字段
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// This is the third text field that DefaultFilter searches with a plain substring match,
        /// after LogicName.
        /// </summary>
        public string LogicNameSpell { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public Type Type { get; set; }

        /// <summary>
        /// 类型的类型的字段
        /// </summary>
        public short? TypeID { get; set; }

        /// <summary>
        /// 关联的数据库对象
        /// </summary>
        public string MappedDBObject { get; set; }

        /// <summary>
        /// 是否拥有关联的编辑界面
        /// </summary>
        public bool HasEditUrl { get; set; }

        /// <summary>
        /// 是否拥有关联的查询主界面地址
        /// </summary>
        public bool HasListUrl { get; set; }

        /// <summary>
        /// 是否有请求型主流程
        /// </summary>
        public bool EnableBusinessCaseMaster { get; set; }

        /// <summary>
        /// 是否有请求型子流程
        /// </summary>
        public bool EnableBusinessCaseSlave { get; set; }

        /// <summary>
        /// 是否启用手工配置的缓存表
        /// </summary>
        public bool IsCacheTable { get; set; }



        /// <summary>
        /// Matches a type against free search text, for use as a filter predicate. The checks run
        /// in order: an empty key matches everything, then a substring of LogicName, LogicNameSpell
        /// or TypeName matches. Only after those fail is the key read as a number and compared with
        /// TypeID.
        /// </summary>
        public static bool DefaultFilter(BOInfo source, string searchKey)
        {
            if (string.IsNullOrEmpty(searchKey))
            {
                return true;
            }
            else if (source.LogicName.Contains(searchKey))
            {
                return true;
            }
            else if (source.LogicNameSpell.Contains(searchKey))
            {
                return true;
            }
            else if (source.TypeName.Contains(searchKey))
            {
                return true;
            }
            else
            {
                // The numeric test runs last. For example, key "12" matches a type whose TypeName
                // contains "12" even when its TypeID is 5. A key such as "abc", or one beyond the
                // short range, ends up false.
                short typeid;
                if (short.TryParse(searchKey, out typeid))
                {
                    // TypeID is nullable. A type with no TypeID never matches a numeric key,
                    // because the lifted comparison with null yields false.
                    return typeid == source.TypeID;
                }
                else
                {
                    return false;
                }
            }

        }





        public WordPair ToWordPair()
        {
            // The display text is LogicName and the value is the TypeID text, so a consumer can
            // map a selection back through TypeID.
            return new WordPair(this.LogicName, this.TypeID.ToString());
        }
    }
}
