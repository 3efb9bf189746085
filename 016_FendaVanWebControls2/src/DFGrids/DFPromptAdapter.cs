/*
 * Builds the header cell for one data-form field in a DFGrid. The field's Prompt serves both as
 * the default caption and as the key into the grid's per-column settings. CreateCell takes alias,
 * width and visibility from Grid.Set and appends a sort arrow to the column named by SortField.
 * When column grouping is on, it also splits the caption on '|' into a stack of group cells and
 * appends that stack to the grid's mHeaderGroupCells. The returned cell is a SortCell for sortable
 * columns and a plain th TextCell otherwise.
 */
namespace FendaVan.WebControls2.DFGrids
{
	using System;
    using System.Collections.Generic;
    using System.Web.UI;
	using Forks.EnterpriseServices.DataForm;
    using FendaVan.WebControls2.DataGrids;
	using Forks.Utils.Collections;
	using System.Web.UI.WebControls;

	[Serializable]
	internal sealed class DFPromptAdapter : IColumnAdapter
	{
        private readonly string mName;
        public DFPromptAdapter(string name)
		{
			mName = name;
		}
		public string Name { get { return mName; } }

        public ICell CreateCell(GridContext context)
        {
            // Fields is indexed by the adapter's Name, while the column settings below are looked
            // up by the field's Prompt.
            IDFField field = context.DFInfo.Fields[Name];
            string prompt = field.Prompt;
            string header = GetHeaderAlias(context, prompt);
            string width = GetCellWidth(context, prompt);
            // Hidden columns return before the sort and grouping steps, so they add nothing to
            // mHeaderGroupCells.
            if (Invisible(context, prompt))
                return new TextCell(string.Empty) { Visible = false };

            if (context.Grid.AllowSorting)
            {
                //排序列样式
                if (!string.IsNullOrEmpty(context.Grid.SortField) && context.Grid.SortField.Equals(Name))
                {
                    // The arrow is appended before the '|' split, so it lands on the last segment:
                    // a caption 'Sales|Q1' sorted ascending gives the segments 'Sales' and 'Q1↑'.
                    header += context.Grid.SortDirection.Equals(SortDirection.Ascending) ? "↑" : "↓";
                }
            }



            //标题合并
            if (context.Grid.AllowColGroup)
            {
                // RemoveEmptyEntries drops empty segments, so 'A||B' yields two segments, and a
                // caption made only of '|' characters adds an empty list.
                string[] headArr = header.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                List<DFGrid.GroupCell> groupCells = new List<DFGrid.GroupCell>();
                for (int i = 0; i < headArr.Length; i++)
                {
                    // Only the bottom segment of a sortable column becomes a SortCell and carries
                    // the configured width; the upper segments are plain th cells.
                    if (context.Grid.AllowSorting && !context.Grid.NotSortColumnNames.Contains(Name) && i == headArr.Length - 1)
                    {
                        DFGrid.GroupCell gc = new DFGrid.GroupCell() { Cell = new SortCell(field.Name, headArr[i]) { Width = width }, Name = headArr[i] };
                        groupCells.Add(gc);
                    }
                    else
                    {
                        DFGrid.GroupCell gc = new DFGrid.GroupCell() { Cell = new TextCell(headArr[i], "th"), Name = headArr[i] };
                        groupCells.Add(gc);
                    }
                }

                context.Grid.mHeaderGroupCells.Add(groupCells);
            }

            if (context.Grid.AllowSorting && !context.Grid.NotSortColumnNames.Contains(Name))
            {
                // The returned cell keeps the full caption, including any '|' separators and the
                // arrow.
                return new SortCell(field.Name, header) { Width = width };
            }
            return new TextCell(header, "th") { Width = width };
        }

        private static bool Invisible(GridContext context, string prompt)
        {
            if (context.Grid.Set != null)
            {
                DFGridColumnSet colSet = context.Grid.Set[prompt];
                if (colSet != null)
                    return colSet.InVisible;
            }
            return false;
        }
        private static string GetCellWidth(GridContext context, string prompt)
        {
            if (context.Grid.Set != null)
            {
                DFGridColumnSet colSet = context.Grid.Set[prompt];
                if (colSet != null)
                    return colSet.Width;
            }
            return null;
        }

        private static string GetHeaderAlias(GridContext context, string prompt)
        {
            if (context.Grid.Set != null)
            {
                DFGridColumnSet colSet = context.Grid.Set[prompt];
                // An alias that is null or empty falls back to the prompt.
                if (colSet != null && !string.IsNullOrEmpty(colSet.Alias))
                    return colSet.Alias;
            }
            return prompt;
        }    
	}
}
