using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// BrowseGrid中累加列, 与AggregationField（如SUM/COUNT/AVG）效果相同, 但表现象普通列, 支持格式化,
    /// 支持当作普通列进行排序, 还能设置空值.<br />
    /// 使用方式为：var column = new DFBrowseGridSumUpColumn("MergeTest.Salary");<br />
    /// </summary>
    public class DFBrowseGridSumUpColumn : DFBrowseGridColumn
    {
        /// <summary>
        /// Constructor of DFBrowseGridSumUpColumn
        /// </summary>
        public DFBrowseGridSumUpColumn()
        {
            // Not support sorting by default!
            Sortable = false;
        }

        /// <summary>
        /// Constructor with specified field name
        /// </summary>
        /// <param name="field"></param>
        public DFBrowseGridSumUpColumn(string field)
            : base(field)
        {
            // Like the parameterless constructor, this turns sorting off by default; a caller can
            // set Sortable back to true.
            Sortable = false;
        }

        /// <summary>
        /// The column is selected as a running sum of the field named by Name instead of the plain
        /// field value.
        /// </summary>
        internal override IDQSelectColumn Build()
        {
            return DQSelectColumn.SumUp(Name, null);
        }
    }
}
