/*
 * Parses a GroupBand. When the childBand parameter resolves to a band, that band becomes the only
 * child and the XML content is ignored. Otherwise each child element is parsed as a sub-band, and
 * pager bands are rejected.
 */
using System.Xml;
using Forks.Utils;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.BillReports
{
    internal sealed class GroupBandParser : BandParserBase
    {
        public GroupBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters) : base(reader, parameters)
        {
        }

        protected override Band doParse()
        {
            var result = new GroupBand();

            Band child = (Band) GetParamByAttr("childBand");
            if (child != null)
            {
                result.Add(child);
                return result;
            }

            if (mReader.IsEmptyElement)
                return result;

            // Read steps into the first child. The loop ends at the first node that is not an
            // element, such as the closing tag.
            mReader.Read();
            while (mReader.NodeType == XmlNodeType.Element)
            {
                bool isPager;
                result.Add(ParseSubBand(out isPager));
                PCheck.IsFalse(isPager, "在GroupBand中的子Band不支持翻页");
            }
            return result;
        }
    }
}
