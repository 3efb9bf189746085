/*
 * Shared base for grid detail bands that hold one HtmlTableRow per data item, where row i of
 * Controls stands for data index ItemIndexFrom + i. ApplyToUI copies each data item into its row's
 * editable cells, and in a browse grid into _DF_ row attributes. GetFromUI copies edited values
 * back into the items. GenClientExtFuncs emits script that links each client row to the same
 * fields.
 */
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2.DataGrids
{
    // DetailBand：绘制非固定区域主体部分，固定列的表格和前面大致上相同，故有强烈的重复感
    abstract class DetailBandBase : DFGridBand, INamingContainer
    {
        public string GenClientExtFuncs()
        {
            StringBuilder sb = new StringBuilder();
            // The emitted loop wraps each row of this.front from mItemBeginIndex up to
            // mItemEndIndex in a DFContainer.
            sb.Append("for(var i=this.mItemBeginIndex;i<this.mItemEndIndex;i++){var r=this.front.rows[i];var c=new DFContainer();r.dfContainer=c;");
            for (int i = 0; i < InterColumns.Count; i++)
            {
                DFGridColumn col = InterColumns[i];
                // Columns without a DataForm field, such as DeletionColumn, are skipped, but i
                // still counts them, so the index passed matches the column's position: field Qty
                // in column 2 gives c.gridRowLink('Qty',r,2);.
                if (col.DFField == null) continue;
                sb.Append("c.gridRowLink('");
                sb.Append(col.DFField.Name);
                sb.Append("',r,");
                sb.Append(i);
                sb.Append(");");
            }
            foreach (string colName in Grid.ValueColumns)
            {
                sb.Append("c.link('");
                sb.Append(colName);
                // Reads the _DF_ attributes that ApplyToUI writes on browse-grid rows.
                sb.Append("',new DFValue(r.getAttribute('_DF_");
                sb.Append(colName);
                sb.Append("')));");
            }
            sb.Append('}');
            return sb.ToString();
        }

        // 子类在此只要在Load阶段调用EnsureChildControls()方法，即可初始化所有子控件
        protected abstract int ItemIndexFrom { get; }

        public void GetFromUI()
        {
            GetFromUI(-1);
        }

        public void GetFromUI(int excludeDataIndex)
        {
            EnsureChildControls();
            for (int i = 0; i < Controls.Count; i++)
            {
                int itemIndex = i + ItemIndexFrom;
                // The -1 passed by the parameterless overload matches no row as long as
                // ItemIndexFrom is not negative.
                if (itemIndex == excludeDataIndex) continue;
                foreach (object cell in Controls[i].Controls)
                {
                    // Only DFEditGridDataCell cells exchange values; other cells in the row are
                    // ignored.
                    DFEditGridDataCell et = cell as DFEditGridDataCell;
                    if (et != null)
                        et.GetFromUI(Grid.InterData[itemIndex]);
                }
            }
        }

        public virtual void ApplyToUI()
        {
            EnsureChildControls();

            int from= ItemIndexFrom ;
            for (int i = 0; i < Controls.Count; i++)
            {
                HtmlTableRow row = (HtmlTableRow)Controls[i];
                object line = Grid.InterData[i + from];
                if (Grid is DFBrowseGrid)
                {
                    DFDataRow dr = line as DFDataRow;
                    foreach (string col in Grid.ValueColumns)
                    {
                        // string.Format turns a null column value into an empty string.
                        row.Attributes["_DF_" + col] = string.Format("{0}", dr[col]);
                    }
                }
                foreach (object cell in row.Controls)
                {
                    DFEditGridDataCell et = cell as DFEditGridDataCell;
                    if (et != null)
                        et.ApplyToUI(line);
                }
            }
        }
    }
}
