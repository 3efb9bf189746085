using System.Web.UI.HtmlControls;

namespace FendaVan.WebControls2.DFGrids {

    /// <summary>Gives the rows of a DFGrid for the page, sort and filters asked for.</summary>
    public interface IDFGridService {
        QueryResult GetData(QuerySettings settings);
    }

    /// <summary>Makes the cell of a column in one grid row; kept in view state.</summary>
    public interface IColumnAdapter {
        ICell CreateCell(GridContext context);
    }

    public interface ICell {
        HtmlTableCell CreateControl();
    }
}
