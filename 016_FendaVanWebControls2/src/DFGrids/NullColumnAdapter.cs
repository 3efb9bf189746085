/*
 * Supplies a blank column: every call returns a new TextCell with empty text in a td, whatever the
 * grid context.
 */
using System;
using System.Linq.Expressions;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.SqlDoms;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace FendaVan.WebControls2.DFGrids
{
    /// <summary>
    /// 空的列适配器(用于规划空白列)
    /// </summary>
    [Serializable]
    sealed class NullColumnAdapter : IColumnAdapter
    {
        public ICell CreateCell(GridContext context)
        {
            return new TextCell("");
        }
    }
}
