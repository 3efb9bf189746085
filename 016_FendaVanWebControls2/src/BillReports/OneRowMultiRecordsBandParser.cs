/*
 * Builds a OneRowMultiRecordsBand entirely from attributes. The collection and item type are
 * looked up through parameter attributes, and the column lists are kept as raw strings. A rows or
 * cols value of 0, or a missing one, becomes null so the band derives it from the record count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.BillReports {
	internal class OneRowMultiRecordsBandParser : BandParserBase {

		protected override Band doParse() {

			var b = new OneRowMultiRecordsBand();

			b.List = (IList)this.GetParamByAttr("collection");
			b.ItemType = (Type)this.GetParamByAttr("itemType");
			// 0 is the default for an absent attribute and is treated the same as not given.
			b.Rows = this.GetIntAttr("rows", 0);
			if (b.Rows == 0) {
				b.Rows = null;
			}
			b.Cols = this.GetIntAttr("cols", 0);
			if (b.Cols == 0) {
				b.Cols = null;
			}
			b.ColumnNames = this.mReader["columnNames"];
			b.SumColumnNames = this.mReader["sumColumnNames"];

			return b;
		}

		public OneRowMultiRecordsBandParser(XmlReader reader, ResolveBackLookup<String, Object> parameters)
			: base(reader, parameters) {

		}
	}
}
