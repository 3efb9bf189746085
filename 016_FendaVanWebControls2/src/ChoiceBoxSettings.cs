/*
 * Resolves a choice-box data kind into word pairs. A kind is matched, in this order, against
 * lookup-value ("LV_") or lookup-set ("LS_") prefixes, then against delegates registered in code,
 * and finally against elements in ~/Config/ChoiceBoxConfig.xml. The config file is validated
 * against an embedded schema, and the element carrying the kind picks the plugin by its local
 * name. Init must run first: it installs the service used for smart ordering and registers the
 * "datakinds" source, which lists every known kind. Reset undoes both the registration and the
 * service.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using System.Xml.Schema;
using FendaVan.WebControls2.ChoiceBoxes;
using System.Linq;
using Forks.Utils;
using Forks.Utils.Caching;
using System.IO;
using Forks.EnterpriseServices.DomainObjects2.XDQueries;

namespace FendaVan.WebControls2 {
    public static class ChoiceBoxSettings {
        private static readonly string CacheKey = CacheManager.NewCacheKey();
        const string ConfigSchemaUrl = "urn:ChoiceBox";
        /// <summary>
        /// Keyed by the local name of the config element that defines a kind, for example a
        /// &lt;DQuery kind="..."&gt; element selects DQueryChoiceBoxPlugin.
        /// </summary>
        static readonly IDictionary<string, IChoiceBoxPlugin> mPlugins = ParsePlugins();
        /// <summary>
        /// Filled by Register and emptied by Reset; a second registration of the same name throws.
        /// </summary>
        static readonly IDictionary<string, Func<ChoiceBoxArgument, IEnumerable<WordPair>>> mNewPlugins = new Dictionary<string, Func<ChoiceBoxArgument, IEnumerable<WordPair>>>();
        static readonly string DataKindsKey = CacheManager.NewCacheKey();


        static XmlSchema ConfigSchema {
            get {
                // The XSD is read from the assembly's embedded resource once and then served from
                // CacheManager under CacheKey.
                return CacheManager.GetOrSet(CacheKey, x => XmlSchema.Read(
                    ResourcesUtil.GetResourceStream("FendaVan.WebControls2.ChoiceBoxes.ChoiceBox.xsd"),
                    null));
            }
        }

        /// <summary>
        /// Returns a validating reader positioned on the root element; the caller is responsible
        /// for the reader. The config must also satisfy XDQuery.Schema, because query definitions
        /// can appear inside it.
        /// </summary>
        static XmlReader OpenConfig() {
            var fileName = HttpContext.Current.Server.MapPath("~/Config/ChoiceBoxConfig.xml");
            var settings = XmlUtil.GetDefaultReaderSettings();

            var schemaSet = new XmlSchemaSet();
            schemaSet.Add(ConfigSchema);
            schemaSet.Add(XDQuery.Schema);
            settings.Schemas = schemaSet;
            settings.ValidationType = ValidationType.Schema;
            XmlReader reader = XmlReader.Create(new System.IO.StreamReader(fileName), settings);
            reader.MoveToContent();
            // Validation alone does not require the root namespace, so the root is checked here
            // against urn:ChoiceBox.
            if (reader.NamespaceURI != ConfigSchemaUrl) throw new ApplicationException("ChoiceBox的xml配置必须在'urn:ChoiceBox' xml命名空间下(xmlns='urn:ChoiceBox')");
            return reader;
        }

        /// <summary>
        /// Reads forward to the first element, in document order, whose kind attribute equals the
        /// requested kind, and leaves the reader on it. If the end of the file is reached, it fails
        /// with a message naming the kind and throws.
        /// </summary>
        private static void MoveToDataKind(XmlReader reader, string kind) {
            while (reader.Read()) {
                if (reader.NodeType == XmlNodeType.Element && reader.GetAttribute("kind") == kind) return;
            }
            PCheck.Fail("没有kind为'{0}'的ChoiceBox定义", kind);
            throw new ApplicationException("Internal error: fcfcc5ff-b7ec-460c-8657-71e29c99a412");
        }

        private static string parseDefaultArgument(XmlReader reader) {
            string r = reader.GetAttribute("defaultArgument");
            // Leaves the reader on the element itself, so the plugin can still read that element's
            // local name and attributes. An absent attribute yields an empty string.
            reader.MoveToElement();
            return r ?? string.Empty;
        }


        private static IDictionary<string, IChoiceBoxPlugin> ParsePlugins() {
            return new Dictionary<string, IChoiceBoxPlugin>(3) {
                {"Words", new ChoiceBoxes.WordsChoiceBoxPlugin()},
                {"DQuery", new ChoiceBoxes.DQueryChoiceBoxPlugin()},
                {"Extended", new ChoiceBoxes.ExtendedMethodChoiceBoxPlugin()},
            };
        }

        static IChoiceBoxPlugin GetPlugin(string name) {
            IChoiceBoxPlugin plugin;
            // Unknown element names fail with a message naming the plugin and then throw.
            if (mPlugins.TryGetValue(name, out plugin)) return plugin;
            PCheck.Fail("没有定义ChoiceBox插件" + name);
            throw new ApplicationException("Internal error: 393b1389-7432-4709-b176-6828033ea2a4");
        }

        /// <summary>
        /// 注册新的
        /// </summary>
        public static void Register(string dataKind, Func<ChoiceBoxArgument, IEnumerable<WordPair>> func) {

            if (mNewPlugins.ContainsKey(dataKind))
                throw new Exception(string.Format("重复注册了数据源{0}", dataKind));

            mNewPlugins.Add(dataKind, func);
        }

        /// <summary>
        /// The kind list is built once and cached under DataKindsKey: all registered names plus
        /// every non-empty kind attribute in the config. A missing config file just leaves the
        /// registered names.
        /// </summary>
        static IEnumerable<WordPair> GetDataKinds(ChoiceBoxArgument argument) {
            return CacheManager.GetOrSet(DataKindsKey, x => {
                var all = mNewPlugins.Keys.ToList();
                try {
                    using (var reader = OpenConfig()) {
                        while (reader.Read()) {
                            if (reader.NodeType == XmlNodeType.Element) {
                                var kind = reader.GetAttribute("kind");
                                if (!string.IsNullOrEmpty(kind)) all.Add(kind);
                            }
                        }
                    }
                } catch (FileNotFoundException) { }
                return all;
            }).Where(value => {
                // The filter is applied per request. An empty input keeps everything; otherwise a
                // kind is kept if its name or its pinyin from Converter.GetPinYin contains the
                // input. Each kept name is wrapped in a single-argument WordPair.
                if (string.IsNullOrEmpty(argument.InputArgument)) return true;
                if (value.Contains(argument.InputArgument)) return true;
                if (Converter.GetPinYin(value).Contains(argument.InputArgument)) return true;
                return false;
            }).Select(value => new WordPair(value));
        }

        /// <summary>
        /// 方便测试，可以重置。
        /// </summary>
        static void Reset() {
            // After this, "datakinds" is no longer registered until Init runs again.
            mNewPlugins.Clear();
            mService = new EmptyChoiceBoxService();
        }

        private static IEnumerable<WordPair> doGetWords(ChoiceBoxArgument arg) {
            // Prefix checks come before registered delegates and the config file, so a kind
            // starting with "LV_" or "LS_" can never reach those sources.
            if (arg.Kind.StartsWith("LV_")) {
                return GetLookupValueWords(arg.Kind);
            } else if (arg.Kind.StartsWith("LS_")) {
                return GetLookupSetWords(arg.Kind);
            } else {
                Func<ChoiceBoxArgument, IEnumerable<WordPair>> f;
                if (mNewPlugins.TryGetValue(arg.Kind, out f)) {
                    return f(arg);
                }
                XmlReader reader = OpenConfig();
                MoveToDataKind(reader, arg.Kind);

                // An empty input argument is replaced before the plugin runs, and because the
                // argument is mutated, the caller's object also carries the default.
                if (string.IsNullOrEmpty(arg.InputArgument)) {
                    arg.InputArgument = parseDefaultArgument(reader);
                }

                var plugin = GetPlugin(reader.LocalName);
                var p2 = plugin as IChoiceBoxPlugin2;
                
                // Plugins that implement IChoiceBoxPlugin2 receive the whole argument, including
                // the range and SupportRange. The others receive only the two strings.
                if (p2 != null) {
                    return p2.GetWords(reader, arg);
                }
                else return plugin.GetWords(reader, arg.InputArgument, arg.CodeArgument);
            }
        }

        private static ChoiceBoxArgument CreateChoiceBoxArgument(string dataKind, string inputArgument, string codeArgument) {
            return new ChoiceBoxArgument(dataKind, inputArgument, codeArgument, 0, 30);
        }

        private static IEnumerable<WordPair> GetLookupSetWords(string dataKind) {
            // "LS_12" gives type id 12; the text after the prefix must parse as a ushort, or Parse
            // throws. Items with a null name are skipped, and each index is formatted with the
            // invariant culture.
            var typeid = ushort.Parse(dataKind.Substring("LS_".Length));
            return from item in LookupSet.GetItems(typeid)
                   where item.Name != null
                   select new WordPair(item.Name, item.Index.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private static IEnumerable<WordPair> GetLookupValueWords(string dataKind) {
            var typeid = ushort.Parse(dataKind.Substring("LV_".Length));
            return from item in LookupValue.GetItems(typeid)
                   where item.Name != null
                   select new WordPair(item.Name, new LookupValue(typeid, item.Index).ToInt32().ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The words are materialized into a list first, so a source that is built lazily runs
        /// completely here. When smart ordering is on, the list is handed to the service's smart
        /// order for this kind, keyed on PhyName, before it is returned.
        /// </summary>
        public static IEnumerable<WordPair> GetWords(ChoiceBoxArgument arg, bool smartOrderEnabled) {
            List<WordPair> items = doGetWords(arg).ToList();
            if (smartOrderEnabled) {
                Service.GetSmartOrder(arg.Kind).Sort(items, x => x.PhyName);
            }
            return items;
        }

        internal static IChoiceBoxService Service {
            get {
                PCheck.IsNotNull(mService, "ChoiceBoxSettings还没有初始化");
                return mService;
            }
        }

        static IChoiceBoxService mService = new EmptyChoiceBoxService();

        /// <summary>
        /// Calling Init twice without Reset in between makes Register throw on the duplicate
        /// "datakinds". Reset is handed to ResetUtil so it can be triggered from there.
        /// </summary>
        public static void Init(IChoiceBoxService service) {
            mService = service;
            Register("datakinds", GetDataKinds);
            ResetUtil.Add(Reset);
        }
    }


}
