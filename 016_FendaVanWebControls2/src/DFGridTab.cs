/*
 * Groups grid columns under a caption and emits the client script that creates the matching tab
 * from the columns' indexes.
 */
using System;
using System.Collections.Generic;
using Forks.Utils;

namespace FendaVan.WebControls2
{
    public class DFGridTab
    {
        private readonly string mCaption;
        private readonly List<DFGridColumn> mColumns = new List<DFGridColumn>();


        public DFGridTab(string caption)
        {
            mCaption = caption;
        }

        public string Caption
        {
            get { return mCaption; }
        }


        public IList<DFGridColumn> Columns
        {
            get { return mColumns; }
        }

        public string GenScript(DFGridBase grid, string varGrid)
        {
            // With varGrid g, caption Main and columns whose ColIndex values are 0 and 2, this
            // yields new UI.DFDataGrid.Tab(g,'Main',[0,2]);
            return "new UI.DFDataGrid.Tab(" + varGrid + ",'" + Caption + "'," +
                   ResolveColumnIndexes(mColumns) + ");";
        }

        private static string ResolveColumnIndexes(IEnumerable<DFGridColumn> columns)
        {
            var builder = new System.Text.StringBuilder();
            builder.Append('[');
            // Each column contributes its ColIndex, and the values are joined with commas. With no
            // columns the result is [].
            Converter.AppendCommaList(builder, columns, ",", col => col.ColIndex.ToString());
            builder.Append(']');
            return builder.ToString();
        }
    }
}
