/*
 * Reads per-page grid settings that list columns to hide. The file sits at
 * config/DFGridSettings.xml under the application's physical path and is validated against a
 * schema embedded as a resource. Each page element's url is joined with each grid's subkey as
 * url#subkey, normalized, and mapped to the trimmed names from the comma-separated
 * invisibleColumns value. The finished dictionary is case-insensitive and read-only. With no HTTP
 * context or no file, Parse() returns CollectionUtil's null dictionary instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.IO;

namespace FendaVan.WebControls2.DataGrids
{
    internal static class DFGridSettingsParser
    {
        /// <summary>
        /// 获取配置文件的完整路径，如果不存则返回 null
        /// </summary>
        public static string ConfigFile
        {
            get
            {
                // Outside a web request there is no application path, so no file can be located.
                if (HttpContext.Current == null) return null;
                return Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath,
                                    @"config/DFGridSettings.xml");
            }
        }

        /// <summary>
        /// 解析并以字典返回 DFGrid 字段的显示属性，如果配置文件中没有值
        /// 则返回一个空的字典
        /// </summary>
        public static IDictionary<string, ICollection<string>> Parse()
        {
            if (!IsValidConfig)
            {
                return CollectionUtil.GetNullDictionary<string,ICollection<string>>();
            }
            // ConfigFile is evaluated again here, using the same request's physical path as the
            // validity check.
            return Parse(File.OpenRead(ConfigFile));
        }

        public static bool IsValidConfig
        {
            get
            {
                return !string.IsNullOrEmpty(ConfigFile) && File.Exists(ConfigFile);
            }
        }

        /// <summary>
        /// 解析并以字典返回 DFGrid 字段的显示属性，如果配置文件中没有值
        /// 则返回一个空的字典
        /// </summary>
        public static IDictionary<string, ICollection<string>> Parse(Stream stream)
        {
            using (var reader = new ForksXmlReader(
                   XmlUtil.CreateReaderWithSchema(
                   stream,
                   ResourcesUtil.GetResourceStream(
                   "FendaVan.WebControls2.DataGrids.DFGridSettings.xsd"))))
            {
                // Keys compare without regard to case, so urls that differ only in letter case map
                // to the same entry.
                var dictionary = new Dictionary<string, ICollection<string>>(StringComparer.InvariantCultureIgnoreCase);
                foreach (var pair in reader.ParseItems<ICollection<KeyValuePair<string, ICollection<string>>>>(ParsePage))
                {
                    foreach (var p in pair)
                    {
                        // Dictionary.Add throws on a duplicate key, so two grids with the same url
                        // and subkey after normalization stop the parse.
                        dictionary.Add(AspUtil.UrlNormalize(p.Key), p.Value);
                    }
                }
                return CollectionUtil.ReadOnly(dictionary);
            }
        }

        private static ICollection<KeyValuePair<string, ICollection<string>>> ParsePage(ForksXmlReader reader)
        {
            string pageUrl = reader["url"];
            var list = new List<KeyValuePair<string, ICollection<string>>>();
            foreach (var item in reader.ParseItems(ParseGrid))
            {
                // For url a.aspx, subkey g1 and invisibleColumns "Name, Code," the key is
                // a.aspx#g1 and the value is Name and Code. Empty pieces are dropped and the rest
                // are trimmed.
                list.Add(
                    new KeyValuePair<string, ICollection<string>>(
                    pageUrl + "#" + item.DisplayName,
                    (ICollection<string>)Trim(item.PhyName.Split(new []{','}, System.StringSplitOptions.RemoveEmptyEntries))));
            }
            return list;
        }

        /// <summary>
        /// Trims each entry in place and returns the same array.
        /// </summary>
        private static string[] Trim(string[] arr)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = arr[i].Trim();
            }
            return arr;
        }

        private static WordPair ParseGrid(ForksXmlReader reader)
        {
            string gridId = reader["subkey"];
            var str = reader["invisibleColumns"];
            // Both attributes are read before Skip moves past the element, so nothing inside a
            // grid element is parsed.
            reader.Skip();
            return new WordPair(gridId, str);
        }
    }
}
