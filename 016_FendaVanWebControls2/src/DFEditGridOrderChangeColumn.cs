/*
 * Grid column that puts an up arrow and a down arrow into each detail row of a DFEditGrid. The
 * arrows post ROWUP or ROWDOWN commands whose argument is the row index on the current page.
 * Button state comes from the grid's pager, and the header falls back to a default caption when
 * none is set.
 */
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using FendaVan.WebControls2.DataGrids;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 编辑列表改变行顺序的列
    /// </summary>
    public class DFEditGridOrderChangeColumn : DFGridColumn
    {
        /// <summary>
        /// 缺省构造
        /// </summary>
        public DFEditGridOrderChangeColumn() :
            this("")
        {
        }

        /// <summary>
        /// 带一个表头的构造
        /// </summary>
        /// <param name="header">表头</param>
        public DFEditGridOrderChangeColumn(string header) :
            base(true)
        {
            base.HeaderText = header;
        }

        /// <summary>
        /// 渲染每一个明细行
        /// </summary>
        /// <param name="detailRowIndex">明细行序</param>
        /// <returns>返回Td的Html元素</returns>
        internal override HtmlTableCell RenderDetail(int detailRowIndex)
        {
           
            // Owner must be a DFEditGrid; the cast throws for any other grid.
            DFEditGrid grid = (DFEditGrid)Owner;
                        
            PagerInfo page = grid.PagerInfo;
            string index = detailRowIndex.ToString();

            HtmlTableCell td = new HtmlTableCell();            
                LinkButton button = new LinkButton();
                button.Text = "↑";
                // Up is disabled only on row 0 of the first page.
                button.Enabled = detailRowIndex > 0 || !page.IsFirstPage;
                button.CommandName = "ROWUP";
                button.CommandArgument = index;                
                td.Controls.Add(button);
            
            button = new LinkButton();
            button.Text = "↓";
            // Example: on a single page with TotalCount 5, rows 0 to 3 can move down and row 4
            // cannot. Every row on an earlier page can move down.
            button.Enabled = !page.IsLastPage || detailRowIndex < page.TotalCount - 1;
            button.CommandName = "ROWDOWN";
            button.CommandArgument = index;      
        
            td.Controls.Add(button);

           return td;
        }

        /// <summary>
        /// 表头
        /// </summary>
        public override string HeaderText
        {
            get
            {
                // An empty header, which the default constructor gives, is replaced by the default
                // caption and stored on first read.
                if (string.IsNullOrEmpty(base.HeaderText))
                    base.HeaderText = "改变顺序";
                return base.HeaderText;
            }
        }
     

    }
}
