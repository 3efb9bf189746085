/*
 * Reads quick-menu entries from every XML file in the "Wap" subfolder of the configured config
 * folder. The XML is checked against a schema stored as an embedded resource. Each WapMenu element
 * with a name attribute becomes one WapMenu object. Its roles and features attributes are split
 * into trimmed lists. Results are yielded lazily, so files are only opened and parsed as the
 * caller enumerates.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using System.IO;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.Utils.IO;

namespace FendaVan.WebPluginFramework {
    /// <summary>
    /// 添加快捷菜单，具体格式请查阅WapMenu.xsd
    /// </summary>
    public class WapMenu {
        public string Name { get; set; }
        public string Url { get; set; }
        public IList<string> Roles { get; set; }
        public IList<string> Features { get; set; }

        /// <summary>
        /// Returns an empty list when the attribute is missing or empty. Otherwise the value first
        /// goes through DataFormUtil.ProcessResString, then is split on commas with empty pieces
        /// dropped, and each piece is trimmed, so " a, ,b" gives ["a", "", "b"]: the middle piece
        /// becomes empty only after trimming.
        /// </summary>
        static IList<string> ListParse(XmlReader reader, string propertyName) {
            string s = reader.GetAttribute(propertyName);
            if (string.IsNullOrEmpty(s))
                return Array<string>.Empty;

            var r = DataFormUtil.ProcessResString(s).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for(var i = 0; i < r.Length; ++i)
                r[i] = r[i].Trim();

            return r;
        }


        /// <summary>
        /// Reads attributes from the reader's current element, so the reader must be positioned on
        /// a WapMenu start element.
        /// </summary>
        static WapMenu ParseWapMenu(XmlReader reader) {
            return new WapMenu {
                Name = reader.GetAttribute("name"),
                Url = reader.GetAttribute("url"),
                Roles = ListParse(reader, "roles"),
                Features = ListParse(reader, "features")
            };
        }

        static IEnumerable<WapMenu> ParseWapMenus(string file) {
            XmlReaderSettings readerSettings = Forks.Utils.XmlUtil.GetDefaultReaderSettings();
            XmlSchemaSet schemas = new XmlSchemaSet();
            XmlSchema schema = XmlSchema.Read(ResourcesUtil.GetResourceStream("FendaVan.WebPluginFramework.WapMenus.WapMenu.xsd"), null);
            schemas.Add(schema);

            readerSettings.Schemas = schemas;
            readerSettings.ValidationType = ValidationType.Schema;

            // The reader validates as it reads, so a schema violation in a file surfaces partway
            // through enumeration, after earlier menus were already yielded.
            XmlReader reader = XmlReader.Create(FS.OpenRead(file, false, 4096), readerSettings);
            while (reader.Read()) {
                // Requiring a name attribute skips end tags, which share the element name but
                // carry no attributes.
                if (reader.Name == "WapMenu" && (reader.GetAttribute("name") != null)) {
                    yield return ParseWapMenu(reader);
                }
            }
        }

        /// <summary>
        /// A missing Wap folder yields nothing rather than failing. Wpf.Settings must already be
        /// initialised when enumeration starts.
        /// </summary>
        internal static IEnumerable<WapMenu> ParseAllWapMenus() {
            string folder = Path.Combine(Wpf.Settings.ConfigFolder, "Wap");
            if (!FS.DirectoryExists(folder))
                yield break;

            var files = FS.GetFiles(folder, "*.xml");
            foreach (var file in files) {
                foreach (var item in ParseWapMenus(file)) {
                    yield return item;
                }
            }
        }
    }
}
