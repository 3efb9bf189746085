/*
 * Column that adds a check box to every row for multiple selection. The constructor plugs in three
 * private adapters. The header adapter yields a th with a check box whose client click calls
 * DFDataGrid_SelectAll. The sum adapter yields an empty td. The detail adapter yields a td with
 * its own plain check box for each row. None of the adapters reads the grid context, so the
 * column's output never depends on the row data.
 */
using System;
using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2
{
    namespace DFGrids
    {
        [Serializable]
        public class DFMultiSelectColumn : DFColumn
        {
            [Serializable]
            private class MultiSelectHeaderAdapter : IColumnAdapter
            {
                #region IColumnAdapter 成员

                public ICell CreateCell(GridContext context)
                {
                    return new MultiSelectHeaderCell();
                }

                #endregion
            }

            [Serializable]
            private class MultiSelectHeaderCell : ICell
            {
                #region ICell 成员

                public HtmlTableCell CreateControl()
                {
                    HtmlTableCell cell = new HtmlTableCell("TH");
                    System.Web.UI.WebControls.CheckBox checkBox =
                        new System.Web.UI.WebControls.CheckBox();
                    cell.Controls.Add(checkBox);
                    // The client function receives the header check box itself as its argument.
                    checkBox.Attributes["onclick"] = "DFDataGrid_SelectAll(this)";
                    cell.Width = "11px";
                    return cell;
                }

                #endregion
            }

            [Serializable]
            private class MultiSelectSumDataAdapter : IColumnAdapter
            {
                #region IColumnAdapter 成员

                public ICell CreateCell(GridContext context)
                {
                    // The empty cell still fills this column's place in the sum row.
                    return new TextCell("", "TD");
                }

                #endregion
            }

            [Serializable]
            private class MultiSelectCell : ICell
            {
                #region ICell 成员

                public HtmlTableCell CreateControl()
                {
                    // Detail check boxes get no client script or ID here; each is a plain server
                    // CheckBox.
                    HtmlTableCell cell = new HtmlTableCell("TD");
                    System.Web.UI.WebControls.CheckBox checkBox =
                        new System.Web.UI.WebControls.CheckBox();
                    cell.Controls.Add(checkBox);
                    return cell;
                }

                #endregion
            }

            [Serializable]
            private class MultiSelectDetailAdapter : IColumnAdapter
            {
                #region IColumnAdapter 成员

                public ICell CreateCell(GridContext context)
                {
                    return new MultiSelectCell();
                }

                #endregion
            }

            public DFMultiSelectColumn()
            {
                this.HeaderAdapter = new MultiSelectHeaderAdapter();
                this.SumDataAdapter = new MultiSelectSumDataAdapter();
                this.DetailAdapter = new MultiSelectDetailAdapter();
            }
        }
    }
}
