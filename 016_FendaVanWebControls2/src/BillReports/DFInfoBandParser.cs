/*
 * Builds a DFInfoBand from an XML element. The data object comes from ParseDFObject and the column
 * count from the "cols" attribute. Each child element named Field or Text becomes an InfoItem
 * added in document order, and any other child tag fails the parse. Field children format a value
 * of the object. Text children carry literal or parameter-supplied text.
 */
using System.Linq;
using System.Xml;
using Forks.Utils;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.BillReports {
	sealed class DFInfoBandParser : InfoBandParserBase {
		public DFInfoBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters)
			: base(reader, parameters) { }

		protected override Band doParse() {
			var band = new DFInfoBand(ParseDFObject(), GetIntAttr("cols"));
			band.Font = Font;
			// An empty element has no children to read, so the band is returned with no items.
			if (mReader.IsEmptyElement) return band;

			// Steps onto the first child. After each child is handled, Skip moves past that child
			// and its subtree, and the loop stops at the first non-element node.
			mReader.Read();
			while (mReader.NodeType == XmlNodeType.Element) {
				switch (mReader.LocalName) {
					case "Field":
						ParseField(band);
						break;
					case "Text":
						ParseText(band);
						break;
					default:
						PCheck.Fail("无法识别的tag: " + mReader.LocalName);
						break;
				}
				mReader.Skip();
			}
			return band;
		}

		private void ParseText(DFInfoBand band) {
			var text = ReplaceParameter(Text);
			band.AddItem(new InfoItem(Label, text, LblWidth, ColSpan, Font,WrapMode));
		}

		private void ParseField(DFInfoBand band) {
			var fmt = mReader["format"];
			var info = band.mDFInfo.Fields[Name];
			// Formats the value the same way as the band's AddField: an explicit "format"
			// attribute goes through string.Format, and otherwise the metadata display string is
			// used.
			string value = fmt != null ? string.Format(fmt, info.GetValue(band.DFObject)) : info.ToDisplayString(band.DFObject);
			band.AddItem(new InfoItem(Label ?? info.Prompt, value, LblWidth, ColSpan, Font,WrapMode));
		}

		/// <summary>
		/// These defaults, -1 width and span 1, match the ones DFInfoBand's overloads use.
		/// </summary>
		private int LblWidth {
			get { return GetIntAttr("lblWidth", -1); }
		}

		private int ColSpan {
			get { return GetIntAttr("colSpan", 1); }
		}
	}
}
