/*
 * Parses a TableInfoBand from its cols, rows, layout, line and font settings. It then hands each
 * child element to ParseChild together with the bounds parsed for it.
 */
using System.Xml;
using Forks.EnterpriseServices;
using Forks.Utils;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// TableInfoBand的解析器
    /// </summary>
    internal sealed class TableInfoBandParser : TableInfoBandParserBase
    {
        public TableInfoBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters)
            : base(reader, parameters)
        {
        }

        protected override Band doParse()
        {
            TableInfoBand result = new TableInfoBand(GetIntAttr("cols"), GetIntAttr("rows"));
            result.layout = mReader["layout"];
            result.Font = Font;
            // A missing line attribute defaults to "NoLine".
            result.LineOptions = ParseLine(mReader["line"] ?? "NoLine");
            if (mReader.IsEmptyElement)
                return result;

            mReader.Read();
            while (mReader.NodeType == XmlNodeType.Element)
            {
                if (!ParseChild(result, ParseBound()))
                {
                    // If PCheck.Fail returns, Skip moves the reader past the unrecognized element
                    // so the loop still advances.
                    PCheck.Fail("无法识别的tag: " + mReader.LocalName);
                    mReader.Skip();
                }
            }
            return result;
        }
    }
}
