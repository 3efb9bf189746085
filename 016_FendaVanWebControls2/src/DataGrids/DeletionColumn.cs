/*
 * Adds a leading operation column whose cells are DeletionCell buttons, or a blank header in a
 * browse grid; passing true to the base constructor marks the column as rendering itself.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;

namespace FendaVan.WebControls2.DataGrids
{
    /// <summary>
    /// 删除区域列
    /// </summary>
    internal sealed class DeletionColumn : DFGridColumn
    {
        public DeletionColumn()
            : base(true)
        {
        }

        internal override HtmlTableCell RenderHeader()
        {
            // Hack:
            //     在DataForm的数据列的前部分添加一列用来做操作列
            //     操作列区分GridEditMode.Browse和其它模式
            //     GridEditerMode.Browse时是一列空白的列，说明是只读模式
            //     其它模式显示"x"字样，为删除按钮，表头的x可以删除全部行
            if (Owner.GridEditor is DFBrowseGrid)
            {
                return new HtmlTableCell("th") { InnerHtml = "&nbsp;", Width = "10" };
            }
            else
            {
                bool enabledToAllRow = true;
                // Any row the editor refuses to delete disables the clear-all button; with no rows
                // it stays enabled.
                foreach (object o in Owner.InterData)
                {
                    if (!Owner.GridEditor.CanDelete(o))
                        enabledToAllRow = false;
                }
                return new DeletionCell(enabledToAllRow, -1, "确定清除吗？", "清除所有记录");
            }
        }

        public override string HeaderText
        {
            get
            {
                // An empty header is replaced with x and stored, so later reads return it
                // directly.
                if (string.IsNullOrEmpty(base.HeaderText)) base.HeaderText = "x";
                return base.HeaderText;
            }
        }
        internal override HtmlTableCell RenderDetail(int detailRowIndex)
        {
            // The row index is used both for the CanDelete check and as the command argument, so
            // it must lie within InterData.
            return new DeletionCell(Owner.GridEditor.CanDelete(Owner.InterData[detailRowIndex]), detailRowIndex, "确定删除吗？", "删除该行记录");
        }

    }
}
