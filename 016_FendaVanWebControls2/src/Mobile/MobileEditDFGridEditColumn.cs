/*
 * Defines a grid column whose detail cells can be edited. The header and sum cells reuse the
 * read-only adapters. Each detail cell wraps a DFTextBox for the named field in a
 * DFEditGridDataCell. MobileDFGrid looks for these cells: it fills them from the data item with
 * ApplyToUI when it builds a row, and GetFromUI reads them back into the item.
 */
using System;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.DataGrids;
using FendaVan.WebControls2.DFGrids;

namespace FendaVan.WebControls2.Mobile {
    [Serializable]
    public class MobileEditDFGridEditColumn : DFColumn {
        public MobileEditDFGridEditColumn(string name) {
            HeaderAdapter = new MobileDFHeaderAdapter(name);
            SumDataAdapter = new MobileDFSumDataAdapter(name);
            DetailAdapter = new MobileDFDetailEditAdapter(name);
        }

        #region nested type: MobileDFDetailEditAdapter

        [Serializable]
        private class MobileDFDetailEditAdapter : IColumnAdapter {
            private string mName;

            public MobileDFDetailEditAdapter(string name) {
                mName = name;
            }

            #region IColumnAdapter Members

            public ICell CreateCell(GridContext context) {
                // The field is looked up when the cell is built, so a name missing from the DFInfo
                // fails at that point.
                return new MobileDFDetailEditCell(context.DFInfo.Fields[mName]);
            }

            #endregion
        }

        #endregion

        #region nested type: MobileDFDetailEditCell

        private class MobileDFDetailEditCell : ICell {
            private IDFField mField;

            public MobileDFDetailEditCell(IDFField field) {
                mField = field;
            }

            #region ICell Members

            public HtmlTableCell CreateControl() {
                // Columns = 4 sets the text box's visible width to four characters.
                var result = new DFEditGridDataCell(new DFTextBox(mField) {Columns = 4});
                return result;
            }

            #endregion
        }

        #endregion
    }
}
