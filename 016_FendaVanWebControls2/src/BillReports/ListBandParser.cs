/*
 * Reads list band settings from the attributes of the current XML element. The shared base fills
 * in style, layout, paging and amount-in-words settings on a new band of type T. DFListBandParser
 * then attaches a data collection and its DFInfo, and reads the child Field, Blank and LineNo
 * elements into columns. The paging flag is kept in a field while parsing and is handed back
 * through Parse(out isPaging).
 */
namespace FendaVan.WebControls2.BillReports
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Web.UI.WebControls;
    using System.Xml;
    using Forks.EnterpriseServices.DataForm;
    using Forks.Utils;
    using Forks.Utils.Collections;
    using FendaVan.WebControls2.BillReports;

    internal abstract class ListBandParser<T> : BandParserBase
        where T : ListBand, new()
    {
        /// <summary>
        /// Set by doParseListBand from the enablePaging attribute and read back by Parse(out
        /// isPaging).
        /// </summary>
        private bool mIsPaging;

        protected ListBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters)
            : base(reader, parameters)
        {
        }

        public Band Parse(out bool isPaging)
        {
            // Reset first so that a value left over from an earlier parse is never reported.
            mIsPaging = false;
            var band = Parse();
            isPaging = mIsPaging;
            return band;
        }

        protected T doParseListBand()
        {
            var band = new T()
            {
                SumDisplayMode = SumDisplayMode,
                Font = Font,
                BandCols = GetIntAttr("bandCols", 1),
                GridLine = GridLine,
                WrapMode = WrapMode,

                Turn90 = ParseBool("turn90", false),
                Width = ParseUnit("width"),
                EnableRowGroup = ParseBool("enableRowGroup", false),
                OnlySumCurrentPage = ParseBool("onlySumCurrentPage", false),
                FillWithBlankRow = this.ParseBool("fillWithBlankRow", false),
            };
            band.SetRowHeight(ParseUnit("rowHeight"));

            // -1 means the attribute is absent, and the band keeps its own RowsPerPage.
            var rowsPerPage = GetIntAttr("rowsPerPage", -1);
            if (rowsPerPage != -1)
            {
                band.RowsPerPage = rowsPerPage;
            }

            // Paging is on unless the attribute says otherwise.
            mIsPaging = ParseBool("enablePaging", true);

            //列宽
            var colWidths = ParseColWidths();
            // Widths are set by position. For example, "100px,*,20%" sets column 0 to 100px,
            // column 1 to Unit.Empty and column 2 to 20%.
            for (int i = 0; i < colWidths.Count; i++)
            {
                band.SetColumnWidth(i, colWidths[i]);
            }

            var amountInWordsColIndex = GetIntAttr("amountInWordsColIndex", -1);
            if (amountInWordsColIndex != -1)
            {
                band.AmountInWordsColIndex = amountInWordsColIndex;
            }

            var amountInWordsType = mReader["amountInWordsType"];
            if (string.IsNullOrEmpty(amountInWordsType) == false)
            {
                band.AmountInWordsType = amountInWordsType;
            }

            band.CustomSumValues = (Dictionary<string, object>)GetParamByAttr("customSumValues");

            return band;
        }

        private IList<Unit> ParseColWidths()
        {
            string val = mReader["colWidths"];
            if (val == null) return CollectionUtil.GetNullList<Unit>();

            var colWidths = new List<Unit>();

            // Spaces and commas both separate entries, and empty entries are dropped, so "100px,
            // 50px" gives two widths.
            var parts = val.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var part in parts)
            {
                // A "*" keeps its position in the list but has no fixed width.
                if (part == "*")
                {
                    colWidths.Add(Unit.Empty);
                    continue;
                }

                colWidths.Add(Unit.Parse(part));
            }

            return colWidths;
        }

        private SumDisplayMode SumDisplayMode
        {
            get
            {
                string val = mReader["sumDisplayMode"];
                // If the attribute is absent, sums are shown on every page. Only the two exact
                // names below are recognised. Any other value is reported through PCheck.Fail.
                if (val == null) return SumDisplayMode.EveryPage;

                if (val == "LastPageOnly") return SumDisplayMode.LastPageOnly;
                if (val == "EveryPage") return SumDisplayMode.EveryPage;

                PCheck.Fail("无法识别的sumDisplayMode: " + val);
                return SumDisplayMode.EveryPage;
            }
        }

        private GridLineOptions GridLine
        {
            get
            {
                string val = mReader["gridLine"];
                if (val == null) return GridLineOptions.All;

                GridLineOptions options = GridLineOptions.All;

                // Several names may be given, separated by spaces or tabs, and they are ORed
                // together onto the starting value All. Each name must be a key in
                // GridLineOptionHash.
                var parts = val.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var part in parts)
                {
                    options |= GridLineOptionHash[part];
                }

                return options;
            }
        }

        private static readonly IDictionary<string, GridLineOptions> GridLineOptionHash = CreateGridLineOptionHash();

        private static IDictionary<string, GridLineOptions> CreateGridLineOptionHash()
        {
            // Keys are compared ordinally, so case must match exactly. "None" and "NoLine" map to
            // the same value.
            var hashTable = new Dictionary<string, GridLineOptions>(5, StringComparer.Ordinal);
            hashTable.Add("None", GridLineOptions.None);
            hashTable.Add("NoLine", GridLineOptions.None);
            hashTable.Add("NoHeader", GridLineOptions.NoHeader);
            hashTable.Add("All", GridLineOptions.All);
            hashTable.Add("NoDetailLine", GridLineOptions.NoDetailLine);
            hashTable.Add("NoVerticalLine", GridLineOptions.NoVerticalLine);
            return hashTable;
        }
    }

    internal sealed class DFListBandParser : ListBandParser<DFListBand>
    {
        public DFListBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters)
            : base(reader, parameters)
        {
        }

        protected override Band doParse()
        {
            var band = doParseListBand();
            // A dfInfo parameter takes precedence. Only when it is absent is the DFInfo looked up
            // from the itemType parameter.
            band.List = ParseCollection();
            band.DFInfo = ParseDFInfo();

            // A self-closing element has no children to read.
            if (mReader.IsEmptyElement) return band;

            mReader.Read();
            // Each pass handles one child element, then Skip moves past it. The loop stops at the
            // first node that is not an element, such as the parent's end tag.
            while (mReader.NodeType == XmlNodeType.Element)
            {
                switch (mReader.LocalName)
                {
                    case "Field":
                        ParseField(band);
                        break;
                    case "Blank":
                        ParseBlank(band);
                        break;
                    case "LineNo":
                        ParseLineNo(band);
                        break;
                    default:
                        PCheck.Fail("无法识别的tag: " + mReader.LocalName);
                        break;
                }

                mReader.Skip();
            }

            return band;
        }

        private IDFInfo ParseDFInfo()
        {
            var dfInfo = (IDFInfo)GetParamByAttr("dfInfo");
            if (dfInfo != null) return dfInfo;

            return DFInfo.Get(ParseItemType());
        }

        private void ParseLineNo(DFListBand<object> band)
        {
            band.AddLineNo(Header, LineNoMode, ParseAlign(TextAlignMode.Center));
        }

        private void ParseField(DFListBand<object> band)
        {
            band.AddField(mReader["name"], Header, ParseAlign(TextAlignMode.Auto),
                ParseBool("sum", false), mReader["format"] ?? string.Empty, NullableWrapMode);
        }

        private void ParseBlank(DFListBand<object> band)
        {
            band.AddBlank(Header);
        }

        private Type ParseItemType()
        {
            return (Type)GetParamByAttr("itemType");
        }

        private IList ParseCollection()
        {
            return (IList)GetParamByAttr("collection");
        }

        private string Header { get { return mReader["header"]; } }

        private LineNo LineNoMode
        {
            get
            {
                string val = mReader["mode"];
                if (val == null) return LineNo.Continue;
                // The mode attribute must be a LineNo member name. If it is absent, numbering uses
                // Continue.
                return (LineNo)Enum.Parse(typeof(LineNo), val);
            }
        }


    }
}
