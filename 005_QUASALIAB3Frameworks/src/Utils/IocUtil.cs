/*
 * Reads the per-name configuration files in the "ioc" folder under Settings.ConfigFolder to supply
 * display names, design page URLs and a searchable name list for a choice box. A name maps to
 * "<name>.txt" in that folder, parsed as a NutFile where possible. Plain-text files fall back to
 * their first meaningful line as the display name. CreateByJSON instead obtains a JSON string from
 * IocFactory and deserializes it.
 */
using Forks.EnterpriseServices.Ioc;
using Forks.Utils;
using Forks.Utils.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using static FendaVan.WebPluginFramework.Wpf;

namespace QUASALIA.B3Frameworks.Utils
{
    public static class IocUtil
    {
        public static string GetDisplayName(string iocName)
        {
            string filename = GetIocTxt(iocName);
            if (!File.Exists(filename))
            {
                return iocName;
            }
            else
            {
                // Lines containing '=' are treated as settings and skipped, as are blank ones. The
                // first remaining trimmed line is the display name. A missing file, or a file with
                // no such line, falls back to the name itself.
                foreach (var line in File.ReadAllLines(filename, Encoding.UTF8))
                {
                    string trimLine = line.Trim();
                    if (trimLine.IndexOf("=") >= 0)
                    {
                        continue;
                    }

                    if (string.IsNullOrEmpty(trimLine))
                    {
                        continue;
                    }
                    else
                    {
                        return trimLine;
                    }
                }
                return iocName;
            }
        }

        static NutFile GetNutFile(string filename)
        {
            using (var sr = File.OpenText(filename))
            {
                return NutFile.Parse(sr);
            }
        }

        public static string GetDesignPageUrl(string iocName)
        {
            string filename = GetIocTxt(iocName);
            // Any failure while opening or parsing the file, or reading the key, yields an empty
            // string rather than an exception.
            try
            {
                var nf = GetNutFile(filename);
                return nf.AsString("DesignPageUrl");
            }
            catch
            {
                return string.Empty;
            }
        }

        static string GetIocTxt(string iocName)
        {
            string folder = Path.Combine(Settings.ConfigFolder, "ioc");
            string filename = Path.Combine(folder, iocName + ".txt");
            return filename;
        }

        public static T CreateByJSON<T>(string iocName)
        {
            // A null string from IocFactory gives default(T); otherwise the string is deserialized
            // as JSON into T.
            string json = IocFactory.Create<string>(iocName);
            if (json == null)
            {
                return default(T);
            }
            JavaScriptSerializer jss = new JavaScriptSerializer();
            return jss.Deserialize<T>(json);
        }

        static bool StringSearch(string source, string searchKey)
        {
            // An empty key matches everything. Otherwise the key must occur in the text itself or
            // in its pinyin conversion, both compared case-sensitively.
            if (string.IsNullOrEmpty(searchKey)) return true;
            if (source.Contains(searchKey)) return true;
            if (Converter.GetPinYin(source).Contains(searchKey)) return true;
            return false;
        }

        public static IEnumerable<WordPair> GetIOCNames(ChoiceBoxArgument arg)
        {
            string folder = Path.Combine(Settings.ConfigFolder, "ioc");
            Dictionary<string, IList<string>> dic = new Dictionary<string, IList<string>>();
            Dictionary<string, WordPair> dicOut = new Dictionary<string, WordPair>();
            // The name is the file name minus its four-character extension, e.g. "Orders.txt"
            // gives "Orders". If NutFile parsing fails, the display name becomes the raw text up
            // to the first CR or LF. Features are recorded only when the parse succeeds and lists
            // at least one.
            foreach (string filename in FS.GetFiles(folder, "*.txt", SearchOption.TopDirectoryOnly))
            {
                FileInfo fi = new FileInfo(filename);
                string name = fi.Name.Substring(0, fi.Name.Length - 4);
                string displayName = "";
                try
                {
                    var nf = GetNutFile(filename);
                    displayName = nf.AsString("DisplayName");
                    IList<string> features = nf.AsStringList("Features");
                    if (features != null && features.Count > 0)
                    {
                        dic.Add(name, features);
                    }
                }
                catch
                {
                    StringBuilder firstLine = new StringBuilder();
                    var firstLines = FS.ReadAllText(filename, Encoding.UTF8, false);
                    for (int i = 0; i < firstLines.Length; ++i)
                    {
                        if (firstLines[i] == '\r' || firstLines[i] == '\n')
                        {
                            break;
                        }
                        else
                        {
                            firstLine.Append(firstLines[i]);
                        }
                    }
                    displayName = firstLine.ToString();
                }
                dicOut.Add(name, new WordPair(displayName, name));
            }

            foreach (string filename in FS.GetFiles(folder, "*.xml", SearchOption.TopDirectoryOnly))
            {
                FileInfo fi = new FileInfo(filename);
                string name = fi.Name.Substring(0, fi.Name.Length - 4);
                // An .xml file is listed only when no .txt file of the same name exists, and it
                // uses its name as its display name.
                if (dicOut.ContainsKey(name)) continue;
                dicOut.Add(name, new WordPair(name, name));
            }

            foreach (var key in dicOut.Keys)
            {
                // This is an iterator, so the filtering runs lazily as results are enumerated.
                // Entries whose recorded features are not all enabled are dropped. The rest must
                // match the typed input in either the display name or the name.
                if (dic.ContainsKey(key) && !FeatureUtil.FeaturesEnabled(dic[key]))
                    continue;
                var current = dicOut[key];
                if (!StringSearch(current.DisplayName, arg.InputArgument) &&
                    !StringSearch(current.PhyName, arg.InputArgument))
                    continue;

                yield return current;
            }
        }
    }
}
