/*
 * Converts between JavaScript millisecond timestamps and DateTime, pretty-prints XML with or
 * without a declaration, and turns byte counts into readable sizes. The string and file XML
 * overloads parse the input and then pass it to FormatXml(XmlDocument). That method writes
 * indented output with no declaration, and the encoding overloads prefix one built from
 * Encoding.WebName.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;

using Forks.Utils;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 格式工具类
    /// </summary>
    public static class FormatUtil
    {
        const int KB = 1 * 1024;
        const int MB = 1 * 1024 * 1024;
        /// <summary>
        /// 1024 cubed is 1073741824, which still fits in an int, so GB can be compared with any int
        /// size.
        /// </summary>
        const int GB = 1 * 1024 * 1024 * 1024;

        /// <summary>
        /// js时间格式转为.net时间格式
        /// </summary>
        /// <param name="jsValue"></param>
        /// <returns></returns>
        public static DateTime ParseJsDateValue(long jsValue)
        {
            // The epoch has an unspecified Kind, which ToLocalTime treats as UTC. So an input of 0
            // returns the epoch shown in the server's local time.
            DateTime nonaryOneTime = new DateTime(1970, 1, 1);
            nonaryOneTime = nonaryOneTime.AddMilliseconds(jsValue);
            return nonaryOneTime.ToLocalTime();
        }

        /// <summary>
        /// js时间格式转为.net时间格式
        /// </summary>
        /// <param name="jsValue"></param>
        /// <returns></returns>
        public static DateTime ParseJsDateValue(string jsValue)
        {
            // long.Parse throws on null, non-numeric or out-of-range text.
            return ParseJsDateValue(long.Parse(jsValue));
        }

        /// <summary>
        /// .net时间格式转为js时间格式
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static long ToJsDateValue(DateTime date)
        {
            // ToUniversalTime treats an unspecified Kind as local, and the cast drops fractions of
            // a millisecond. Local times therefore round-trip through ParseJsDateValue to the
            // millisecond.
            return (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        /// <summary>
        /// 格式化xml字符串
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static string FormatXml(XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // The declaration is left out here so the encoding overloads can add their own without
            // producing two.
            settings.OmitXmlDeclaration = true;
            XmlWriter writer = XmlWriter.Create(sb, settings);
            doc.Save(writer);
            return sb.ToString();
        }

        /// <summary>
        /// 格式化xml字符串
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static string FormatXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities named in the input are not fetched while
            // loading.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            return FormatXml(doc);
        }

        /// <summary>
        /// 格式化xml字符串
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string FormatXml(string xml, Encoding encoding)
        {
            // The declaration only names the encoding in the text; the returned string itself is
            // not re-encoded.
            return CreateXmlDeclation(encoding) + FormatXml(xml);
        }

        /// <summary>
        /// 格式化xml字符串
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string FormatXml(XmlDocument doc, Encoding encoding)
        {
            return CreateXmlDeclation(encoding) + FormatXml(doc);
        }

        /// <summary>
        /// 创建xml头
        /// </summary>
        /// <param name="encoding"></param>
        /// <returns></returns>
        private static string CreateXmlDeclation(Encoding encoding)
        {
            // WebName supplies the IANA name, such as "utf-8" for UTF8, and the declaration ends
            // with CRLF before the body.
            return string.Format(@"<?xml version=""1.0"" encoding=""{0}""?>" + "\r\n", encoding.WebName);
        }

        /// <summary>
        /// 格式化xml文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string FormatXmlFile(string filename, Encoding encoding)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The file is parsed with the same null resolver as the string overload.
            doc.Load(filename);
            return FormatXml(doc, encoding);
        }

        /// <summary>
        /// 根据指定的字节大小，将字节大小转化为人性化的可读的字符串形式
        /// </summary>
        /// <param name="size">字节的大小</param> 
        /// <returns></returns>
        public static string GetFriendlyFileSize(int size)
        {
            // Sizes below 1024, including zero and negative values, are printed as plain bytes.
            decimal convertedSize = Convert.ToDecimal(size);
            //这步判断的目的是抽取最大数值的单位
            if (convertedSize < 1 * KB)
            {
                return string.Format("{0}Bytes", convertedSize);
            }
            else if (convertedSize < 1 * MB)
            {
                decimal roundSize = convertedSize / KB;
                // The "#.#" format keeps at most one decimal and drops a trailing zero, so 1536
                // gives "1.5KB" and 2048 gives "2KB".
                return string.Format("{0:#.#}KB", roundSize);
            }
            else if (convertedSize < 1 * GB)
            {
                decimal roundSize = convertedSize / MB;
                return string.Format("{0:#.#}MB", roundSize);
            }
            else
            {
                // Only sizes from 1 GB up to int.MaxValue reach this branch; int.MaxValue gives
                // 1.9999… GB, which is shown as "2GB".
                decimal roundSize = convertedSize / GB;
                return string.Format("{0:#.#}GB", roundSize);
            }
        }
    }
}
