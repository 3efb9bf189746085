/*
 * Serves the names of a NamedValue type as choice-box words: the t query value names the type, m
 * or a non-empty argument value selects the name set, and userArgument filters the results. Each
 * type and name pair is read once from NamedValue.GetDictionary into a static cache of (name, key
 * text, GetPinYin of name) entries.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Forks.Utils;

namespace FendaVan.WebControls2 {
    /// <summary>
    /// NamedValue数据源
    /// </summary>
    public class NamedValueDataSource : ChoiceBoxDataSource {
        /// <summary>
        /// 获取NamedValue数据源
        /// </summary>
        public override IEnumerable<WordPair> GetWords(HttpContext context, out bool supportRange) {
            supportRange = false;

            // 必须指定类型
            Type type = Type.GetType(GetQueryStringParam(context, "t"));

            // 也可以直接提供名字空间
            string name = GetQueryStringParam(context, "m");
            string arg = GetQueryStringParam(context, "argument", string.Empty);
            if (!string.IsNullOrEmpty(arg)) {
                name = arg;
            }

            string argument = GetQueryStringParam(context, "userArgument", string.Empty);
            // For example, type Foo.Bar with name "_No_" gives the key "Foo.Bar__No_".
            string cacheKeyName = string.Format("{0}_{1}", type.FullName, name);

            List<Tuple<string, string, string>> namedValues = mCaches.GetOrAdd(cacheKeyName, p1 => {
                List<Tuple<string, string, string>> list = new List<Tuple<string, string, string>>();
                foreach (KeyValuePair<short, string> item in NamedValue.GetDictionary(type, name)) {
                    list.Add(new Tuple<string, string, string>(item.Value, item.Key.ToString(), Converter.GetPinYin(item.Value)));
                }
                return list;
            });

            // An entry matches when the filter is empty or occurs in the name or its GetPinYin
            // string, and yields WordPair(name, key), e.g. key 3 named "Open" gives display "Open"
            // and value "3".
            return namedValues.Where(pair => string.IsNullOrEmpty(argument) || pair.Item1.Contains(argument) || pair.Item3.Contains(argument)).Select(pair => new WordPair(pair.Item1, pair.Item2));
        }
        /// <summary>
        /// 线程安全的数据字典
        /// </summary>        
        static ConcurrentDictionary<string, List<Tuple<string, string, string>>> mCaches = new ConcurrentDictionary<string, List<Tuple<string, string, string>>>();
    }
}
