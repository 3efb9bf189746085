using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.DFGrids;

namespace FendaVan.WebControls2.Mobile {
    using System;

    [Serializable]
    public class MobileDFSumDataAdapter : IColumnAdapter {
        public string Name { get; private set; }
        public MobileDFSumDataAdapter(string name)
        {
            Name = name;
        }

        #region IColumnAdapter Members

        /// <summary>
        /// Here context.Data is the totals object, so the cell shows the computed sum, with no link
        /// or FormatString.
        /// </summary>
        public ICell CreateCell(GridContext context) {
            IDFField field = context.DFInfo.Fields[Name];

            TextCell result = new TextCell(Util.EToDisplayString(field, context.Data, null),"td");
            return result;
        }

        #endregion
    }
}
