/*
 * Header cell description that becomes a th link showing the prompt when turned into a control.
 * Clicking the link bubbles a Sort command whose argument is the field name.
 */
using System;
using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2.DFGrids
{
    [Serializable]
    internal sealed class SortCell : ICell
    {
        private readonly string mPrompt;
        private readonly string mFieldName;

        public SortCell(string fieldName, string prompt)
        {
            this.mFieldName = fieldName;
            this.mPrompt = prompt;
        }

        private string width;
        public string Width
        {
            get { return width; }
            set { width = value; }
        }
        #region ICell 成员

        public HtmlTableCell CreateControl()
        {
            LinkButtonCell cell =  new LinkButtonCell("Sort", mFieldName, mPrompt, "th");
            // A null or empty width leaves the cell's width unset.
            if (!string.IsNullOrEmpty(Width)) cell.Width = Width;
            return cell;
        }

        #endregion
    }
}
