/*
 * Transposes an HtmlTable in place: rows become columns, and each cell's ColSpan and RowSpan are
 * swapped. Turn90 first lays every cell into a grid sized from the first row's column count.
 * AddCell finds each cell's slot, and EmptyCell placeholders that render nothing fill some spanned
 * positions. The table is then cleared and rebuilt column by column.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    internal class TableUtil
    {
        public static HtmlTable Turn90(HtmlTable table)
        {
            int numColumns = 0;
            // The grid width is the sum of the first row's spans, so every row must fit into that
            // many columns.
            int numRows = table.Rows.Count;

            foreach (HtmlTableCell cell in table.Rows[0].Cells)
            {
                if (cell.ColSpan > 1)
                {
                    numColumns += cell.ColSpan;
                }
                else
                {
                    numColumns++;
                }
            }

            HtmlTableCell[][] cells = new HtmlTableCell[numRows][];

            int i = 0;

            for (; i < numRows; i++)
            {
                cells[i] = new HtmlTableCell[numColumns];
            }

            int rowIndex = 0;

            foreach (HtmlTableRow row in table.Rows)
            {
                int colIndex = 0;
                foreach (HtmlTableCell cell in row.Cells)
                {
                    // HtmlTableCell reports -1 for an unset span. Raising it to 1 keeps the grid
                    // arithmetic and the later swap positive.
                    cell.ColSpan = Math.Max(cell.ColSpan, 1);
                    cell.RowSpan = Math.Max(cell.RowSpan, 1);

                    colIndex = AddCell(cells, rowIndex, colIndex, cell);
                }
                rowIndex++;
            }

            table.Rows.Clear();

            HtmlTable result = table;

            // New row i gathers column i from every original row in order. Null slots are skipped,
            // and placeholders are added but render nothing.
            for (i = 0; i < cells[0].Length; i++)
            {
                HtmlTableRow rowNew = new HtmlTableRow();
                result.Rows.Add(rowNew);
                for (int j = 0; j < cells.Length; j++)
                {
                    HtmlTableCell cell = cells[j][i];
                    if (cell == null)
                    {
                        continue;
                    }
                    int temp = cell.ColSpan;
                    cell.ColSpan = cell.RowSpan;
                    cell.RowSpan = temp;
                    rowNew.Cells.Add(cell);
                }
            }

            return result;
        }

        private static int AddCell(HtmlTableCell[][] cells, int rowIndex, int colIndex, HtmlTableCell cell)
        {
            // If the slot is already taken, for example by a placeholder from a row-spanning cell
            // above, recursion moves the cell one column right.
            if (cells[rowIndex][colIndex] == null)
            {
                cells[rowIndex][colIndex] = cell;
                // For each spanned row, columns colIndex up to colIndex+ColSpan-2 get
                // placeholders, skipping the origin. For example, RowSpan 2 and ColSpan 2 at (0,0)
                // puts one placeholder at (1,0).
                for (int i = 0; i < cell.RowSpan; i++)
                    for (int j = 0; j < cell.ColSpan - 1; j++)//差1是因为原本设置单元格的时候已经设置了一个
                    {
                        if (i == 0 && j == 0)
                            continue;
                        AddEmptyCell(cells, rowIndex + i, colIndex + j);
                    }

                // The next cell in the row starts after this cell's span. For example, ColSpan 2
                // at column 0 returns 2.
                colIndex += cell.ColSpan;
                return colIndex;
            }
            return AddCell(cells, rowIndex, colIndex + 1, cell);
        }

        private class EmptyCell : HtmlTableCell
        {
            protected override void Render(HtmlTextWriter writer)
            {
            }
        }

        private static void AddEmptyCell(HtmlTableCell[][] cells, int rowIndex, int colIndex)
        {
            cells[rowIndex][colIndex] = new EmptyCell();
        }
    }

}
