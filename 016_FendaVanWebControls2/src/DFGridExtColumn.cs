/*
 * Base for columns that render their own detail content. RenderDetail creates an empty cell,
 * fetches the row object from the owner's InterData by row index, and hands both to the subclass's
 * BuildCell.
 */
using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 在表格中显示其他内容而不仅仅是指定数据源中的某一数据的列必须继承此类
    /// </summary>
    public abstract class DFGridExtColumn : DFGridColumn
    {
        /// <summary>
        /// 当表格需要呈现表格的细节行时该方法被调用
        /// </summary>
        /// <param name="rowData">要呈现数据的DataRow</param>
        /// <param name="cell">单元格</param>
        public abstract void BuildCell(object rowData, HtmlTableCell cell);

        protected DFGridExtColumn()
            : base(true)
        {
        }

        internal override HtmlTableCell RenderDetail(int detailRowIndex)
        {
            var cell = new HtmlTableCell();
            BuildCell(Owner.InterData[detailRowIndex], cell);
            return cell;
        }

        public override string HeaderText
        {
            get
            {
                // An empty header is replaced by a fixed fallback caption and stored, so it stays
                // set afterwards.
                if (string.IsNullOrEmpty(base.HeaderText))
                    base.HeaderText = "未命名";
                return base.HeaderText;
            }
        }
    }
}
