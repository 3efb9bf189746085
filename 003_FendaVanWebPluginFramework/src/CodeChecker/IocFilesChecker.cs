/*
 * Checks that each top-level XML file in the ioc folder under the configured config folder has a
 * root element in the urn:Ioc namespace or a clr-namespace: namespace, and lists each file that
 * does not as an error. Reporting only happens when no loaded plugin is named "Frameworks", and
 * the warning buffer is never used.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Xml;

namespace FendaVan.WebPluginFramework.CodeChecker
{
    public class IocFilesChecker : ICodeChecker
    {
        public string Name
        {
            get
            {
                return "IOC文件检查";
            }
        }

        /// <summary>
        /// Evaluated once, when the instance is created.
        /// </summary>
        private bool IsB3 = !PluginManager.Current.Plugins.Any(item => item.Name == "Frameworks");

        public void Check(StringBuilder error, StringBuilder warning)
        {
            var iocFolder = Path.Combine(Wpf.Settings.ConfigFolder, "ioc");
            // Only top-level *.xml files are checked, and a missing ioc folder makes GetFiles
            // throw.
            var files = Directory.GetFiles(iocFolder, "*.xml", SearchOption.TopDirectoryOnly);
            foreach (var file in files) {
                // Passing null when IsB3 is false makes CheckXmlFile return before the file is
                // loaded.
                this.CheckXmlFile(IsB3 ? error : null, file);
            }
        }

        private void CheckXmlFile(StringBuilder output, string file)
        {
            if (output == null) {
                return;
            }
            if (!IsIocFile(file)) {
                output.AppendLine(string.Format("{0}不是IOC的配置文件", new FileInfo(file).Name));
            }
        }

        private bool IsIocFile(string file)
        {
            try {
                var xml = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                xml.XmlResolver = null;
                xml.Load(file);
                var root = xml.DocumentElement;
                // A root such as <configuration> with no namespace fails here. A file that cannot
                // be read or parsed fails through the catch below.
                if(string.IsNullOrEmpty(root.NamespaceURI)) {
                    return false;
                }
                return root.NamespaceURI == "urn:Ioc" || root.NamespaceURI.StartsWith("clr-namespace:");
            }
            catch {
                return false;
            }
        }
    }
}
