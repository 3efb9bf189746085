/*
 * Attribute accessors shared by info-band parsers. Each one reads from the element the reader is
 * positioned on.
 */
using System.Xml;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.BillReports {
	abstract class InfoBandParserBase : BandParserBase {
		protected InfoBandParserBase(XmlReader reader, ResolveBackLookup<string, object> parameters)
			: base(reader, parameters) { }

		protected string Label {
			get { return mReader["label"]; }
		}

		protected string Name {
			get { return mReader["name"]; }
		}

		/// <summary>
		/// A parameter named by "paramName" takes priority and is converted with ToString. When
		/// that lookup yields null, the literal "text" attribute is used.
		/// </summary>
		protected string Text {
			get {
				object value = GetParamByAttr("paramName");

				if (value != null) {
					return value.ToString();
				} else {
					return mReader["text"];
				}
			}
		}
	}
}
