/*
 * Defines a read-only grid column for one named field. The header shows HeadText or else the field
 * prompt. Detail cells show the field's display text, optionally formatted and linked. The sum row
 * shows the same field read from the sum object.
 */
using System;

namespace FendaVan.WebControls2.Mobile {
    [Serializable]
    public class MobileDFBoundColumn : DFColumn {
        public MobileDFBoundColumn(string name)
            : this(name, null, null, null) {
        }

        public MobileDFBoundColumn(string name, string headText)
            : this(name, null, null, headText) {
        }

        public MobileDFBoundColumn(string name, string linkUrl, string formatString)
            : this(name, linkUrl, formatString, null) {
        }


        /// <summary>
        /// The shorter constructors pass null for each part they omit. A null headText falls back
        /// to the prompt, and a null linkUrl gives plain text cells.
        /// </summary>
        public MobileDFBoundColumn(string name, string linkUrl, string formatString, string headText) {
            HeaderAdapter = new MobileDFHeaderAdapter(name) {HeadText = headText};
            DetailAdapter = new MobileDFDetailAdapter(name) {LinkUrl = linkUrl, FormatString = formatString};
            SumDataAdapter = new MobileDFSumDataAdapter(name);
        }
    }
}
