/*
 * Reads named values for an ID type from NamedValueSettings.xml in the configuration folder.
 * GetReader finds the NamedValue element whose type attribute loads to the requested Type. The
 * public methods then walk its Word children, which carry name, value and an optional masks
 * attribute. GetPairs can instead read a user file of "name value" lines named by that element's
 * userFile attribute. Each call opens the XML file afresh and disposes the reader when done.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.Utils.IO;

namespace FendaVan.WebPluginFramework.Settings
{
    public class NamedValueSettings : INamedValueSettings
    {
        public IEnumerable<NameValuePair> GetPairs(Type idType)
        {
            using (var r = GetReader(idType))
            {
                var userfile = r["userFile"];

                // The path is built even when userFile is null, but it is only used when the
                // attribute is present.
                var path = Path.Combine(Wpf.Settings.ConfigFolder, "custom/namedvalue/")  + userfile;
                if (userfile != null)
                {
                    Debug.WriteLine("Parsing file: " + path + "...");
                }

                // A userFile attribute naming a file that does not exist falls back to the Word
                // elements.
                if( userfile != null && FS.FileExists(path))
                {
                    return ParseFromUserFile(path);
                }
                // ParseFromXml fills a List before returning, so disposing the reader afterwards
                // does not cut the result short.
                return ParseFromXml(r);
            }
        }

        private static IEnumerable<NameValuePair> ParseFromUserFile(string f)
        {
            var list = new List<NameValuePair>();
            // Encoding.Default is the system's ANSI code page, not UTF-8.
            var r = new LineReader(f, Encoding.Default, false);
            foreach (string line in r)
            {
                var trimmed = line.Trim();
                if(trimmed.Length==0)
                    continue;

                        // Words are split on spaces and tabs with empty pieces dropped. "Cash \t
                        // 3" yields ("Cash", 3), while "Cash 3 x" or "Cash" is rejected.
                        var words = trimmed.Split(' ', '\t').Where(x => x != String.Empty).ToArray();
                        if (words.Length != 2)
                            throw BadConfigFile(f, line);
                        try
                        {
                            // The value must parse as Int16, so "40000" or "abc" becomes the same
                            // ApplicationException naming the file and line.
                            list.Add(new NameValuePair(words[0], Int16.Parse(words[1])));
                        }
                        catch (FormatException)
                        {
                            throw BadConfigFile(f, line);
                        }
                        catch (OverflowException)
                        {
                            throw BadConfigFile(f, line);
                        }
            }

            return list;
        }

        private static Exception BadConfigFile(string f, string line)
        {
            return new ApplicationException("用户配置文件'" + f + "'有错误。错误行为：" + line);
        }

        static IEnumerable<NameValuePair> ParseFromXml(XmlReader reader)
        {
            var list = new List<NameValuePair>();
            // Only the first Word under the NamedValue element and the Word siblings that follow
            // it are read.
            if (reader.ReadToDescendant("Word"))
            {
                do
                {
                    list.Add(ReadCurrent(reader));
                }
                while (reader.ReadToNextSibling("Word"));
            }

            return list;
        }

        public short[] GetMask(Type idType, string mask)
        {
            using (var r = GetReader(idType))
            {
                List<Int16> list = new List<Int16>();
                if (r.ReadToDescendant("Word"))
                {
                    // The mask text goes into the pattern unescaped, bounded by word breaks. Mask
                    // "A" matches masks "A,B" but not "AB", and a Word without masks is always
                    // included.
                    var rx = new Regex(@"\b" + mask + @"\b");
                    do
                    {
                        var masks = r.GetAttribute("masks");
                        if (masks == null || rx.IsMatch(masks))
                            list.Add(Int16.Parse(r.GetAttribute("value")));
                    }
                    while (r.ReadToNextSibling("Word"));
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// Iterator method: the file is opened when enumeration starts and closed when it ends or
        /// is disposed. Types that fail to load are skipped.
        /// </summary>
        public IEnumerable<Type> GetIdTypes()
        {
            using (var r = OpenReader())
            {
                r.MoveToContent();
                while(r.ReadToFollowing("NamedValue"))
                {
                    var typename = r["type"];
                    if (typename == null)
                        continue;
                    Type t = Type.GetType(typename,  false);
                    if( t != null)
                        yield return t;

                }
            }
        }

        public string[] GetMasks(Type idType)
        {
            using (var r = GetReader(idType))
            {
                // The ordinal set removes duplicates after trimming, so "A, B" and "B" together
                // give {A, B}.
                var set = new HashSet<String>(StringComparer.Ordinal);
                if (r.ReadToDescendant("Word"))
                {
                    do
                    {
                        var s = r.GetAttribute("masks");
                        if (s != null)
                        {
                            var splits = s.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                            splits.Select(x => x.Trim()).EAddToCollection(set);
                        }

                    }
                    while (r.ReadToNextSibling("Word"));
                }
                return set.ToArray();
            }
        }


        /// <summary>
        /// Returns the reader positioned on the matching NamedValue element, and the caller owns
        /// and disposes it. Unloadable type names are skipped, and errors while searching close the
        /// reader before rethrowing.
        /// </summary>
        static XmlReader GetReader(Type idType)
        {
            XmlReader r = OpenReader();
            try
            {
                r.MoveToContent();
                while (r.ReadToFollowing("NamedValue"))
                {
                    var t = r["type"];
                    if (t == null)
                        continue;
                    if (Type.GetType(t, false) != idType)
                        continue;

                    return r;
                }
            }
            catch
            {
                r.Close();
                throw;
            }

            throw new ApplicationException("类型为'" + idType.FullName + "'NamedValue没有配置");
        }

        static XmlReader OpenReader()
        {
            System.IO.Stream stream = FS.OpenRead(Path.Combine(Wpf.Settings.ConfigFolder, "NamedValueSettings.xml"));
            return XmlReader.Create(stream, XmlUtil.GetDefaultReaderSettings());
        }


        /// <summary>
        /// The name passes through ProcessResString, and the value must parse as Int16.
        /// </summary>
        static NameValuePair ReadCurrent(XmlReader reader)
        {
            return new NameValuePair(reader["name"].ProcessResString()
                , Int16.Parse(reader["value"]));
        }
    }
}
