/*
 * Holds a template body plus named detail items, and offers static helpers that replace `${name}`
 * placeholders in a string. The indexer returns the text of the detail whose Name matches. The
 * IConfig overload walks the regex matches from left to right. It copies the literal text between
 * matches and appends the config value for each placeholder name. The Func overload first fills a
 * ContentTemplateConfig by calling the formatter once per distinct name, then hands off to the
 * IConfig overload.
 */
using System;
using System.Linq;
using System.Text;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using Quasalia.Hippo;
using Forks.EnterpriseServices.DomainObjects2;
using System.Data;
using QUASALIA.B3Frameworks.Attributes;
using System.Text.RegularExpressions;
using Forks.Utils;
using Forks.Json;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.BO {
    /// <summary>内容模板</summary>
    [Serializable]
    [DFClass]
    [LogicName("内容模板")]
    public class ContentTemplate : DomainBaseInfo {

        /// <summary>内容</summary>
        [DbColumn(DbType = SqlDbType.NText)]
        [LogicName("内容")]
        public string Text { get; set; }

        /// <summary>模板项</summary>
        [OneToMany(typeof(ContentTemplate_Detail), "ID")]
        [Join("ID", "ContentTemplate_ID")]
        public ContentTemplate_DetailCollection Details {
            get {
                return mDetails;
            }
            set {
                mDetails = value;
            }
        }
        private ContentTemplate_DetailCollection mDetails = new ContentTemplate_DetailCollection();

        /// <summary>模板变量</summary>
        [NonDmoProperty]
        public string this[string name] {
            get {
                // Linear scan in which the first detail with an equal Name wins, so later
                // duplicates are never returned. Returns null when no detail matches.
                foreach (var item in Details) {
                    if (item.Name == name)
                        return item.Text;
                }
                return null;
            }
        }


        /// <summary>
        /// Matches "${", then one or more characters that are not braces, then "}". The "name"
        /// group captures the inner text, so "${user}" yields "user". Text such as "${}" or
        /// "${a{b}" does not match and is left as literal output.
        /// </summary>
        private const string PATTERN = @"\$\{(?<name>[^\}\{]+)\}";

        /// <summary>按配置格式化模板</summary>
        public static string FormatTemplate(string template, IConfig dic) {
            // A null or empty template is returned unchanged and dic is never read.
            if (string.IsNullOrEmpty(template))
                return template;
            MatchCollection matches = Regex.Matches(template, PATTERN);
            StringBuilder result = new StringBuilder();
            // start is the index just past the last consumed placeholder. Everything from start up
            // to the next match is copied verbatim.
            var start = 0;
            foreach (Match match in matches) {
                var matchGroup = match.Groups[0];
                var nameGroup = match.Groups[1];

                // Example: "Hi ${n}!" with n mapped to "Bob". The match is at index 3 with length
                // 4, so "Hi " is appended, then dic["n"], and start becomes 7.
                result.Append(template.Substring(start, matchGroup.Index - start));
                result.Append(dic[nameGroup.Value]);
                start = matchGroup.Index + matchGroup.Length;
            }
            // Copies any text after the last placeholder, such as the "!" in the example above, or
            // the whole template when nothing matched.
            if (start < template.Length) {
                result.Append(template.Substring(start));
            }
            return result.ToString();
        }

        /// <summary>格式化模板</summary>
        public static string FormatTemplate(string template, Func<string, string> formatter) {
            ContentTemplateConfig dic = new ContentTemplateConfig();
            var matches = Regex.Matches(template, PATTERN);
            foreach (Match match in matches) {
                var matchGroup = match.Groups[0];
                var nameGroup = match.Groups[1];

                var name = nameGroup.Value;
                // A name that repeats in the template reaches the formatter only once. Calling
                // AddValue again with the same key would throw.
                if (!dic.ContainsKey(name)) {
                    dic.AddValue(name, formatter(name));
                }

            }
            return FormatTemplate(template, dic);
        }
    }
}
