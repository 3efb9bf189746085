/*
 * Reads the element's text content, substitutes parameter references through ReplaceParameter, and
 * wraps the result in an HtmlBand.
 */
using System.Xml;
using Forks.Utils;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.BillReports
{
	/// <summary>
	/// Html类基础报表组件解析器
	/// </summary>
	internal sealed class HtmlBandParser: BandParserBase
	{
		public HtmlBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters) : base(reader, parameters)
		{
		}

        protected override Band doParse()
		{
			string html = ReplaceParameter(this.ReadElementContentAsString());

			return new HtmlBand(html);
		}
	}
}
