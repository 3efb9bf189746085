using System.Collections.Generic;

namespace FendaVan.WebControls2.DFGrids
{
    /// <summary>
    /// 表示一行数据
    /// </summary>
    sealed class DataRow: List<DataCell>
    {
        //构造
        public DataRow()
        {
        }
    }
}
