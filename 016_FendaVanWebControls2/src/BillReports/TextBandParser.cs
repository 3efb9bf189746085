/*
 * Parses a TextBand: alignment and font come from attributes, then the element text with
 * parameters substituted.
 */
using System.Xml;
using Forks.Drawing;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// TextBand的解析器
    /// </summary>
    internal sealed class TextBandParser : BandParserBase
    {
        public TextBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters)
            : base(reader, parameters)
        {
        }

        protected override Band doParse()
        {
            // Align and font are read before Text because ReadElementContentAsString moves the
            // reader past the element and its attributes.
            TextAlignMode align = ParseAlign(TextAlignMode.Auto);
            Font font = Font;
            return new TextBand(Text, font, align);
        }

        private string Text
        {
            get
            {
                return ReplaceParameter(this.ReadElementContentAsString());
            }
        }
    }
}
