/*
 * Serves an HTTP request for choice-box rows by reading query-string parameters, asking
 * ChoiceBoxSettings for the matching word pairs and streaming them back as a UTF-8 XML document
 * that is not cached. The handler builds a ChoiceBoxArgument from the request, and the data source
 * may set its SupportRange flag while producing words. That flag becomes an attribute on the Rows
 * root. Each WordPair is written as a Row element with key and value attributes. Parameter values
 * prefixed with "0x" are hex-encoded UTF-16 text and are decoded before use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using FendaVan.WebControls2.ChoiceBoxes;
using System.Collections;
using System.Web;
using Forks.Utils;

namespace FendaVan.WebControls2 {
    public sealed class ChoiceBoxArgument {
        /// <summary>
        /// kind, inputArgument and codeArgument are checked for null; start 0 and count
        /// int.MaxValue are the defaults when the caller asks for no range.
        /// </summary>
        public ChoiceBoxArgument(string kind, string inputArgument, string codeArgument, int start = 0, int count = int.MaxValue) {
            PCheck.IsNotNullA(kind, "kind");
            PCheck.IsNotNullA(inputArgument, "argument");
            PCheck.IsNotNullA(codeArgument, "argument2");
            mKind = kind;
            mInputArgument = inputArgument;
            mCodeArgument = codeArgument;
            mStart = start;
            mCount = count;
        }

        readonly string mKind;
        string mInputArgument;
        readonly string mCodeArgument;
        readonly int mStart;
        readonly int mCount;

        public string Kind {
            get { return mKind; }
        }

        public string InputArgument {
            // Unlike the other inputs, InputArgument can be replaced after construction:
            // ChoiceBoxSettings swaps an empty value for the configured defaultArgument before a
            // plugin reads it.
            get { return mInputArgument; }
            set { mInputArgument = value; }
        }

        public string CodeArgument {
            get { return mCodeArgument; }
        }

        public int Start {
            get { return mStart; }
        }

        public int Count {
            get { return mCount; }
        }

        bool mSupportRange = false;
        /// <summary>
        /// Stays false unless a data source sets it while producing words; the handler reads it
        /// afterwards and adds supportRange="true" to the response.
        /// </summary>
        public bool SupportRange {
            get { return mSupportRange; }
            set { mSupportRange = value; }
        }
        
    }

    public class ChoiceBoxDataSource : IHttpHandler {
        public bool IsReusable {
            // The handler class has no instance fields, so ASP.NET may reuse one instance across
            // requests.
            get { return true; }
        }

        public void ProcessRequest(HttpContext context) {
            context.Response.ContentType = "text/xml";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            bool supportRange;
            // GetWords runs before the writer exists, so an exception thrown here leaves the
            // response with no XML; only failures raised while the items are enumerated end up in
            // an Error element.
            var items = GetWords(context, out supportRange);
            var settings = new XmlWriterSettings {
                ConformanceLevel = System.Xml.ConformanceLevel.Document
            };
            using (var writer = XmlWriter.Create(context.Response.OutputStream, settings)) {

                writer.WriteStartDocument();
                writer.WriteStartElement("Rows");
                if (supportRange) {
                    writer.WriteAttributeString("supportRange", "true");
                }

                // Rows already written are kept, and the Error element is appended inside Rows;
                // WriteEndDocument then closes every open element, so the document stays well
                // formed.
                try {
                    foreach (var v in items) {
                        WriteRow(writer, v);
                    }
                } catch (Exception ex) {
                    writer.WriteElementString("Error", ex.ToString());
                }

                writer.WriteEndDocument();
            }
            Forks.Utils.Data.SqlUtilTracer.PerfRec.GetEnumerator().MoveNext();
        }

        private static void WriteRow(XmlWriter writer, WordPair w) {
            writer.WriteStartElement("Row");
            writer.WriteAttributeString("key", w.PhyName);
            writer.WriteAttributeString("value", w.DisplayName);
            writer.WriteEndElement();
        }

        /// <summary>
        /// dataKind and smartOrderEnabled are required; userArgument becomes the input argument,
        /// argument becomes the code argument, s is the start and n the count. For example,
        /// "?dataKind=X&amp;smartOrderEnabled=true" gives start 0 and count 30, since n falls back
        /// to pageSize and pageSize falls back to "30". A non-numeric s or n, or a
        /// smartOrderEnabled other than true or false, throws from the Parse calls.
        /// </summary>
        public virtual IEnumerable<WordPair> GetWords(HttpContext context, out bool supportRange) {
            string dataKind = GetQueryStringParam(context, "dataKind");
            string argument = GetQueryStringParam(context, "userArgument", string.Empty);
            string argument2 = GetQueryStringParam(context, "argument", string.Empty);
            string smartOrderEnabled = GetQueryStringParam(context, "smartOrderEnabled");
            int start = int.Parse(GetQueryStringParam(context, "s", "0"));
            string pageSize = GetQueryStringParam(context, "pageSize", "30");
            int count = int.Parse(GetQueryStringParam(context, "n", pageSize));
            
            var arg = new ChoiceBoxArgument(dataKind, argument, argument2, start, count);

            var r = ChoiceBoxSettings.GetWords(arg, bool.Parse(smartOrderEnabled));
            // This is read only after the call; ChoiceBoxSettings.GetWords has already built the
            // full list, so a SupportRange set by the data source is visible here.
            supportRange = arg.SupportRange;
            return r;
        }

        protected static string GetQueryStringParam(HttpContext context, string paramName, string defaultValue) {
            string v = context.Request.QueryString[paramName];
            if (v == null) return defaultValue;
            return Decode(v);
        }

        /// <summary>
        /// A missing parameter is reported through PCheck.Fail, and an ApplicationException is then
        /// thrown; an empty but present value passes.
        /// </summary>
        protected static string GetQueryStringParam(HttpContext context, string paramName) {
            string v = GetQueryStringParam(context, paramName, null);
            if (v == null) {
                PCheck.Fail("缺少'" + paramName + "'url参数");
                throw new ApplicationException("请求格式不正确");
            }
            return v;
        }

        /// <summary>
        /// Reverses MemoInput.Encode: "0x4100" gives the bytes 0x41, 0x00, which Encoding.Unicode
        /// reads as "A". Text without the prefix is returned as it is. With an odd digit count, the
        /// last digit is dropped by the integer division.
        /// </summary>
        private static string Decode(string s) {
            if (!s.StartsWith("0x")) return s;
            s = s.Substring(2);
            try {
                var bytes = new byte[s.Length / 2];
                for (var i = 0; i < s.Length / 2; i++)
                    bytes[i] = byte.Parse(s.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
                return System.Text.Encoding.Unicode.GetString(bytes);
            } catch (FormatException) {
                // When a pair is not valid hex, the text is returned with its "0x" prefix already
                // removed.
                return s;
            }
        }
    }
}
