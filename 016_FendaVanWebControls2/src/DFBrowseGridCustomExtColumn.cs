using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 自定义计算列。开发者可通过此列增加控件列或重绘基本列： 比如校订列等。
    /// <example>
    /// grid.Columns.Add(new DFBrowseGridCustomExtColumn(delegate(DFDataRow row, HtmlTableCell cell, int rowIndex)
    /// {
    ///    DemoEmployee emp = (DemoEmployee)row[0];
    ///    cell.InnerText = string.Format("外加描述编号: {0}. 标识: {1}.", emp.EmployeeID, emp.Name);
    /// }));
    /// </example>
    /// </summary>
    public class DFBrowseGridCustomExtColumn : DFGridColumn
    {
        /// <summary>
        /// Func
        /// </summary>
        /// <param name="row"></param>
        /// <param name="cell"></param>
        /// <param name="rowIndex"></param>
        public delegate void ExtFunc(DFDataRow row, HtmlTableCell cell, int rowIndex);

        /// <summary>
        /// Called once per detail row to fill that row's cell; it must not be null.
        /// </summary>
        private readonly ExtFunc mDetailRender;

        /// <summary>
        /// Constructor of DFBrowseGridCustomExtColumn
        /// </summary>
        /// <param name="detailRender"></param>
        public DFBrowseGridCustomExtColumn(ExtFunc detailRender)
            :base(true)
        {
            // Checked here so a missing renderer fails when the column is built rather than at
            // render time.
            PCheck.IsNotNullA(detailRender, "detailRender");
            mDetailRender = detailRender;
        }

        internal override HtmlTableCell RenderDetail(int detailRowIndex)
        {
            HtmlTableCell cell = new HtmlTableCell();
            // Owner must be a DFBrowseGrid; any other grid type fails this cast.
            DFBrowseGrid grid = (DFBrowseGrid)Owner;
            // detailRowIndex indexes the current data rows, so it must be below their count.
            mDetailRender(grid.CurrentData.Data.Rows[detailRowIndex],
                cell, detailRowIndex);
            return cell;
        }
    }
}
