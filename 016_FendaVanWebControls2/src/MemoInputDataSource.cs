/*
 * Serves remembered-input words for a choice box over HTTP and through static helpers, passing
 * storage to an IMemoInputService. Init must be called once before use; it also registers Reset
 * with ResetUtil so the service can be cleared and initialized again. The HTTP entry dispatches on
 * the act query value to load, delete or save, and loading filters the stored words by the user's
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Forks.Utils;

namespace FendaVan.WebControls2 {
    /// <summary>
    /// 记忆行输入的数据源动态处理程序。
    /// 可以由UI直接访问。
    /// 也可以定制地实现UI无关的服务接口。
    /// </summary>
    public class MemoInputDataSource : ChoiceBoxDataSource {
        /// <summary>
        /// 获取记忆行数据源
        /// </summary>
        public override IEnumerable<WordPair> GetWords(HttpContext context, out bool supportRange) {
            supportRange = false;

            // act defaults to load; delete and save use the item value and return a single empty
            // WordPair, and any other action throws.
            string action = GetQueryStringParam(context, "act", "load");
            string dataKind = GetQueryStringParam(context, "dataKind");
            string argument = GetQueryStringParam(context, "userArgument", string.Empty);
            string item = GetQueryStringParam(context, "item", string.Empty);
            switch (action) {
                case "load":
                    return GetWords(dataKind, argument);
                case "delete":
                    Service.Delete(dataKind, item);
                    return new[] { new WordPair(string.Empty) };
                case "save":
                    Service.Save(dataKind, item);
                    return new[] { new WordPair(string.Empty) };
            }

            throw new ApplicationException("无法识别的action: " + action);
        }

        /// <summary>
        /// IMemoInputService接口
        /// </summary>
        private static IMemoInputService mService;
        /// <summary>
        /// 功能初始化
        /// </summary>
        public static void Init(IMemoInputService service) {
            // A second Init without a Reset in between is rejected by this check.
            PCheck.IsNull(mService, "MemoInput已经初始化过了");
            mService = service;
            ResetUtil.Add(Reset);
        }

        /// <summary>
        /// 根据dataKind得到数据
        /// </summary>
        /// <param name="dataKind">数据类型</param>
        /// <returns><see cref="WordPair"/>枚举集合</returns>
        public static IEnumerable<WordPair> GetWords(string dataKind) {
            return GetWords(dataKind, string.Empty);
        }

        private static IEnumerable<WordPair> GetWords(string dataKind, string codeArgument) {
            // Service.Load runs when the query is built, while the filter runs only as the result
            // is enumerated.
            return from word in Service.Load(dataKind) where StringSearch(word, codeArgument) select new WordPair(word);
        }
        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="source">word name</param>
        /// <param name="searchKey">input name</param>
        /// <returns></returns>
        private static bool StringSearch(string source, string searchKey) {
            if (string.IsNullOrEmpty(searchKey)) {
                return true;
            }

            // A word matches when the key occurs in the word itself or in the string
            // Converter.GetPinYin returns for it; an empty or null key matches every word.
            return source.Contains(searchKey) || Converter.GetPinYin(source).Contains(searchKey);

        }

        private static IMemoInputService Service {
            get {
                PCheck.IsNotNull(mService, "MemoInput还没有初始化");
                return mService;
            }
        }

        private static void Reset() {
            mService = null;
        }
    }
}
