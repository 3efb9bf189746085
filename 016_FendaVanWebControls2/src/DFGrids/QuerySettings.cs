/*
 * Describes what a grid query should fetch: a row range and an optional sort field with its
 * direction, all fixed at construction, plus a TotalCount that can still be written afterwards.
 */
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;

namespace FendaVan.WebControls2.DFGrids
{
    /// <summary>
    /// 查询条件
    /// </summary>
    public class QuerySettings
    {
        /// <summary>
        /// No sort: SortField is null and the direction is Ascending.
        /// </summary>
        public QuerySettings(SelectRange range) :
            this(range, null, System.Web.UI.WebControls.SortDirection.Ascending)
        {
        }

        public QuerySettings(SelectRange range, string sortField, System.Web.UI.WebControls.SortDirection sortDirection)
        {
            RowRange = range;
            SortField = sortField;
            SortDirection = sortDirection;
        }

        /// <summary>
        /// 查询范围
        /// </summary>
        public SelectRange RowRange { get; private set; }

      

        public string SortField { get; private set; }

        public System.Web.UI.WebControls.SortDirection SortDirection { get; private set; }

        /// <summary>
        /// 总行数
        /// </summary>
        public int TotalCount { get; set; }
    }
}
