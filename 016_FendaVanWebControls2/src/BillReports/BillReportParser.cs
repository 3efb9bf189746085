/*
 * Reads report definition XML into BillReport objects, validating it against embedded schemas
 * cached through CacheManager. A file is either a single report in the urn:BillReport namespace or
 * a container in urn:BillReports whose entries each wrap one report. For a container, the entries
 * to use come from the stored preference or the default attribute, or from an IoC-provided
 * selector when that value is "auto". ParseBand picks a band parser by element name, and nested
 * bands come back through it. Init must register the service once before any preference lookup or
 * SetPreferReport call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Forks.Utils;
using System.Web.UI.WebControls;
using Forks.Utils.Collections;
using System.Drawing;
using Forks.Utils.Caching;
using Forks.EnterpriseServices.Ioc;
using System.IO;
using System.Text.RegularExpressions;

namespace FendaVan.WebControls2.BillReports
{
    public static class BillReportParser
    {
        public const string SchemaNamespace = "urn:BillReport";
        public const string ReportsSchemaNamespace = "urn:BillReports";

        static string mCacheKey;
        /// <summary>
        /// The cache key is created lazily on first use and then reused for the schema cache entry.
        /// </summary>
        static string CacheKey
        {
            get
            {
                if (mCacheKey == null)
                    mCacheKey = CacheManager.NewCacheKey();

                return mCacheKey;
            }
        }

        public static string GetDisplayName(string rptFile)
        {
            return GetDisplayName(Forks.Utils.IO.FS.OpenRead(rptFile, false, 4096));
        }
        /// <summary>
        /// Scans the raw text with a regular expression instead of parsing XML, so the first
        /// displayName attribute anywhere in the file wins. If none is found, a fixed error text is
        /// returned. The stream is disposed in every case.
        /// </summary>
        public static string GetDisplayName(Stream stream)
        {
            using (stream)
            {
                Match m = Regex.Match(Forks.Utils.IO.FS.ReadAllText(stream, (Encoding)null), @"\sdisplayName=\""([^""]*)\""");
                if (m.Success)
                    return m.Groups[1].Value;

                return "[报表文件格式错误]";
            }
        }

        public static string GetPhyName(string rptFile)
        {
            return GetPhyName(Forks.Utils.IO.FS.OpenRead(rptFile, false, 4096));
        }
        /// <summary>
        /// Works like GetDisplayName but for the first phyName attribute.
        /// </summary>
        public static string GetPhyName(Stream stream)
        {
            using(stream)
            {
                Match m = Regex.Match(Forks.Utils.IO.FS.ReadAllText(stream, (Encoding)null), @"\sphyName=\""([^""]*)\""");
                if (m.Success)
                    return m.Groups[1].Value;

                return "[报表文件格式错误]";
            }
        }
        /// <summary>
        /// True only when an entry with this physical name exists and is marked as default.
        /// </summary>
        public static bool FormatInfoContains(string rptFile, string phyName)
        {            
            IList<ReportFormatInfo> infos = GetFormatInfo(rptFile);

            foreach (var item in infos)
            {
                if (item.PhyName == phyName && item.Default)
                    return true;
            }

            return false;
        }
        internal static IList<ReportFormatInfo> GetFormatInfo(string rptFile)
        {
            return GetFormatInfo(Forks.Utils.IO.FS.OpenRead(rptFile, false, 4096));
        }
        /// <summary>
        /// The service's stored preference takes priority over the default attribute. The value is
        /// split on '|' with empty entries dropped, so "A||B" gives ["A", "B"]. With no value at
        /// all, an empty array is returned, which callers treat as "no preference".
        /// </summary>
        static string[] ParsePrferReports(XmlReader reader, IDictionary<string,object> parameters = null)
        {
            string phyName = reader["phyName"];
            string prefere = Service.GetPreferReport(phyName) ?? reader["default"];

            if (prefere == null)
            {
                return Array<string>.Empty;
            }
            string[] result = prefere.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            // A lone "auto" is replaced by the names chosen by an IoC component named after the
            // physical name plus "AutoSelect". This happens only when parameters are supplied, so
            // GetFormatInfo keeps "auto" as a literal name.
            if (parameters != null && result.Length == 1 && result[0] == "auto")
            {
                var name = phyName + "AutoSelect";
                var select = IocFactory.Create<SelectPrintTempaltesByBill>(name);
                if(select == null)
                {
                    throw new Exception($"得到IOC配置{name}失败");
                }
                result = select.GetPrintTempaltes(parameters);
            }

            return result;
        }
        static bool Contains(string[] arr, string item)
        {
            return Array.IndexOf(arr, item) != -1;
        }

        /// <summary>
        /// For a container, each entry gives its phyName, and the report inside it gives its
        /// displayName. Entries named in the preference list are marked as default. If none is
        /// marked, the first entry becomes the default. A single report yields one entry that uses
        /// its displayName as both names and is always the default.
        /// </summary>
        internal static IList<ReportFormatInfo> GetFormatInfo(Stream stream)
        {
            var formats = new List<ReportFormatInfo>();

            using (XmlReader reader = CreateReportReader(stream))
            {
                reader.MoveToContent();
                if (reader.NamespaceURI == ReportsSchemaNamespace)
                {
                    string[] prefers = ParsePrferReports(reader);
                    reader.Read();

                    while (reader.NodeType == XmlNodeType.Element)
                    {
                        string phyName = reader["phyName"];
                        // Moves from the entry element onto the report element inside it, where
                        // displayName is read.
                        reader.Read();
                        string displayName = reader["displayName"];

                        formats.Add(new ReportFormatInfo(phyName, displayName, Contains(prefers, phyName)));

                        // The two skips move past the inner report and then the rest of the entry,
                        // leaving the reader on the next entry or the container's end.
                        reader.Skip();
                        reader.Skip();
                    }

                    bool hasDefault = false;
                    foreach (var item in formats)
                    {
                        if (item.Default)
                        {
                            hasDefault = true;
                            break;
                        }
                    }

                    if (!hasDefault)
                        formats[0].Default = true;
                }
                else if (reader.NamespaceURI == SchemaNamespace)
                {
                    formats.Add(new ReportFormatInfo(reader["displayName"], reader["displayName"], true));
                }
                else
                {
                    throw new ApplicationException("BillReport的xml配置必须在'urn:BillReport' xml命名空间下(xmlns='urn:BillReport')");
                }
            }

            return formats;
        }

        /// <summary>
        /// Runs as an iterator, so the reader and stream stay open until enumeration finishes or is
        /// disposed. A single report yields exactly one BillReport.
        /// </summary>
        internal static IEnumerable<BillReport> Parse(Stream stream, IDictionary<string,object> parameters)
        {
            using (XmlReader reader = CreateReportReader(stream))
            {
                reader.MoveToContent();
                if (reader.NamespaceURI == SchemaNamespace)
                {
                    yield return doParseReport(reader, parameters);
                    yield break;
                }
                string[] paType = ParsePrferReports(reader, parameters);
                reader.Read();

                // With no preference, only the first entry is parsed and yielded. Otherwise every
                // entry whose phyName is listed is yielded in document order, and the others are
                // skipped whole.
                while (reader.NodeType == XmlNodeType.Element)
                {
                    if (paType.Length == 0 || Array.IndexOf(paType, reader["phyName"]) != -1)
                    {
                        // Steps from the entry element onto the report element it wraps, which
                        // doParseReport expects.
                        reader.Read();

                        yield return doParseReport(reader, parameters);

                        if (paType.Length == 0)
                            break;
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
        }

        static BillReport doParseReport(XmlReader reader, IDictionary<string,object> parameters)
        {
            BillReport r = new BillReport();
            ParseReport(r, reader, parameters);

            reader.Skip();

            return r;
        }

        /// <summary>
        /// All three schemas go into one set, so containers, single reports and embedded query
        /// markup are validated in the same pass. Validation errors surface while the returned
        /// reader is being read.
        /// </summary>
        static XmlReader CreateReportReader(Stream stream)
        {
            XmlReaderSettings settings = XmlUtil.GetDefaultReaderSettings();

            XmlSchemaSet schemaSet = new XmlSchemaSet();
            schemaSet.Add(ReportsSchema);
            schemaSet.Add(Schema);
            schemaSet.Add(Forks.EnterpriseServices.DomainObjects2.XDQueries.XDQuery.Schema);
            settings.Schemas = schemaSet;
            settings.ValidationType = ValidationType.Schema;

            //这里不能使用using()，因为XmlReader.Close()的时候如果吃到EndElement
            //就会出来用using(stream),这样会导致整个并发访问系统出现没有考虑到的问题
            //导致有时候会出现objectDispose("Cannot access a closed Stream")异常。
            return XmlReader.Create(stream, settings);
        }

        /// <summary>
        /// Only version 1 is accepted; because the value is compared as a decimal, "1.0" also
        /// passes. The report font and page height come from the root element's attributes before
        /// the reader moves down to the Bands element.
        /// </summary>
        static void ParseReport(BillReport r, XmlReader reader, IDictionary<string,object> parameters)
        {
            decimal version = XmlConvert.ToDecimal(reader["version"]);
            if (version != 1)
                throw new ApplicationException("不能处理版本为" + version + "的BillReport文件");

            r.Font = ParserBase.ParseFont(reader);
            r.PageHeight = ParserBase.ParseUnit(reader, "pageHeight");
            
            if(!reader.ReadToFollowing("Bands", SchemaNamespace))
                PCheck.Fail("Internal error: 9658afce-0f7a-481a-9a6a-4cebeee63c1e");

            reader.Read();

            // Wraps the caller's parameters so that "$UnitName" resolves to an empty string when
            // the caller did not supply it. Any other missing key is still not found.
            var pas = new ResolveBackLookup<string, object>(parameters, (string key, out object val) =>
            {
                val = string.Empty;
                return key == "$UnitName";
            });

            // ParseBand skips past each band element, so every pass starts on the next band. The
            // loop ends at the </Bands> end tag.
            while (reader.NodeType == XmlNodeType.Element)
            {
                bool isList;
                Band band = r.Bands.Add(ParseBand(reader, pas, out isList));

                if (isList)
                {
                    // Only one band may report paging. A second one throws before the ListBand
                    // setter would reject it.
                    if(r.Bands.ListBand != null)
                    {
                        throw new ApplicationException("BillReport只能有一个打开了翻页的ListBand，请将其他的ListBand声明为enablePaging=\"false\"");
                    }
                    r.Bands.ListBand = (ListBand)band;
                }
            }

            reader.Skip();//</Bands>
            reader.Skip(); //</BillReport>
        }

        /// <summary>
        /// Dispatches on the element's local name. Only the two list band parsers can set isList,
        /// through their own Parse(out) overloads. Whatever position a band parser leaves the
        /// reader in, the final Skip advances past the current node, so callers can loop over
        /// sibling band elements.
        /// </summary>
        internal static Band ParseBand(XmlReader reader, ResolveBackLookup<string,object> parameters, out bool isList)
        {
            isList = false;
            Band band = null;
            switch (reader.LocalName)
            {
                case "BarCodeBand":
                    band = new BarCodeBandParser(reader, parameters).Parse();
                    break;
                case "TextBand":
                    band = new TextBandParser(reader, parameters).Parse();
                    break;
                case "PagerBand":
                    band = new SimpleBandParser<PagerBand>(reader, parameters).Parse();
                    break;
                case "PagerBand2":
                    band = new SimpleBandParser<PagerBand2>(reader, parameters).Parse();
                    break;
                case "HtmlBand":
                    band = new HtmlBandParser(reader, parameters).Parse();
                    break;
                case "DFInfoBand":
                    band = new DFInfoBandParser(reader, parameters).Parse();
                    break;
                case "TableInfoBand":
                    band = new TableInfoBandParser(reader, parameters).Parse();
                    break;
                case "DFTableInfoBand":
                    band = new DFTableInfoBandParser(reader, parameters).Parse();
                    break;
                case "DFListBand":
                    band = new DFListBandParser(reader, parameters).Parse(out isList);
                    break;
                case "DQueryListBand":
                    band = new DQueryListBandParser(reader, parameters).Parse(out isList);
                    break;
                case "LineBand":
                    band = new SimpleBandParser<LineBand>(reader, parameters).Parse();
                    break;
                case "GroupBand":
                    band = new GroupBandParser(reader, parameters).Parse();
                    break;
                case "AbsoluteBand":
                    band = new AbsoluteBandParser(reader, parameters).Parse();
                    break;
                case "RepeaterBand":
                    band = new RepeaterBandParser(reader, parameters).Parse();
                    break;
                case "OneRowMultiRecordsBand":
                    band = new OneRowMultiRecordsBandParser(reader, parameters).Parse();
                    break;
                default:
                    // An unknown band tag is reported here; if the check returns, the method
                    // returns a null band.
                    PCheck.Fail("BillReport Xml格式错误，不认识的Band标记: " + reader.LocalName);
                    break;
            }

            reader.Skip();

            return band;
        }

        /// <summary>
        /// Loaded from the embedded BillReport.xsd resource on the first request and served from
        /// the cache after that.
        /// </summary>
        public static XmlSchema Schema
        {
            get
            {
                return CacheManager.GetOrSet(CacheKey, _ =>
                {
                    return XmlSchema.Read(ResourcesUtil.GetResourceStream("FendaVan.WebControls2.BillReports.BillReport.xsd"), null);
                });
            }
        }

        static string mReportsCacheKey;
        static string ReportsCacheKey
        {
            get
            {
                if (mReportsCacheKey == null)
                    mReportsCacheKey = CacheManager.NewCacheKey();

                return mReportsCacheKey;
            }
        }
        /// <summary>
        /// Loaded the same way as Schema but from BillReports.xsd under its own cache key, so the
        /// two schemas are cached separately.
        /// </summary>
        public static XmlSchema ReportsSchema
        {
            get
            {
                return CacheManager.GetOrSet(ReportsCacheKey, _ =>
                {
                    return XmlSchema.Read(ResourcesUtil.GetResourceStream("FendaVan.WebControls2.BillReports.BillReports.xsd"), null);
                });
            }
        }

        static IBillReportParserService mService;
        /// <summary>
        /// Rejects a second Init while a service is set. The registered reset hook clears the
        /// service, which allows Init to be called again.
        /// </summary>
        public static void Init(IBillReportParserService service)
        {
            PCheck.IsNull(mService, "BillReportParser已经初始化过了");

            mService = service;
            ResetUtil.Add(Reset);
        }
        static void Reset()
        {
            mService = null;
        }
        internal static IBillReportParserService Service
        {
            get
            {
                PCheck.IsNotNull(mService, "BillReportParser还没有初始化");

                return mService;
            }
        }

        /// <summary>
        /// A whitespace-only preference is passed to the service as null rather than as the blank
        /// text.
        /// </summary>
        public static void SetPreferReport(string rptPhyName, string prefere)
        {
            if (prefere.Trim().Length == 0)
            {
                prefere = null;
            }

            Service.SetPreferReport(rptPhyName, prefere);
        }

        /// <summary>
        /// Implemented by IoC components that, given the report parameters, return the physical
        /// names of the report formats to print.
        /// </summary>
        public interface SelectPrintTempaltesByBill
        {
            string[] GetPrintTempaltes(IDictionary<string, object> paramters);
        }

    }
}
