/*
 * Describes one grid column as three swappable adapters, for the header, detail and sum rows, plus
 * a free-form width string. Subclasses fill in the adapters in their constructors, and the grid
 * asks each adapter for its cell.
 */
using System;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2
{
    [Serializable]
    public class DFColumn
    {
        private string colWidth;
        private DFGrids.IColumnAdapter headerAdapter;
        private DFGrids.IColumnAdapter detailAdapter;
        private DFGrids.IColumnAdapter sumDataAdapter;

        public string ColWidth
        {
            get { return colWidth; }
            set { colWidth = value; }
        }

        public DFGrids.IColumnAdapter HeaderAdapter
        {
            get { return headerAdapter; }
            set { headerAdapter = value; }
        }

        public DFGrids.IColumnAdapter DetailAdapter
        {
            get { return detailAdapter; }
            set { detailAdapter = value; }
        }

        public DFGrids.IColumnAdapter SumDataAdapter
        {
            get { return this.sumDataAdapter; }
            set { this.sumDataAdapter = value; }
        }

        /// <summary>
        /// Only a header adapter of type DFPromptAdapter yields text, by looking up its Name in
        /// dfInfo.Fields and returning that field's Prompt. Any other adapter, or none at all,
        /// gives an empty string.
        /// </summary>
        public string GetHeader(IDFInfo dfInfo)
        {
            DFGrids.DFPromptAdapter dfPromptAdapter = this.HeaderAdapter as DFGrids.DFPromptAdapter;
            if (dfPromptAdapter != null) return dfInfo.Fields[dfPromptAdapter.Name].Prompt;
            return string.Empty;
        }
    }
}
