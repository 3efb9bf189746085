/*
 * Column whose detail cells are filled in by a delegate the caller supplies. The delegate receives
 * the row object, a fresh cell and the row index.
 */
using System.Web.UI.HtmlControls;
using Forks.Utils;

namespace FendaVan.WebControls2
{
    public class DFGridCustomExtColumn : DFGridColumn
    {
        private readonly ExtFunc mDetailRender;

        public delegate void ExtFunc(object obj, HtmlTableCell cell, int dataSourceIndex);

        public DFGridCustomExtColumn(ExtFunc detailRender)
            : base(true)
        {
            // The delegate is checked with PCheck before it is stored, since every detail cell
            // calls it.
            PCheck.IsNotNullA(detailRender, "detailRender");
            this.mDetailRender = detailRender;
        }

        internal sealed override HtmlTableCell RenderDetail(int detailRowIndex)
        {
            var cell = new HtmlTableCell();
            // The same index selects the row from Owner.InterData and is passed to the delegate as
            // dataSourceIndex.
            mDetailRender(Owner.InterData[detailRowIndex], cell, detailRowIndex);
            return cell;
        }

        public override string HeaderText 
        {
            get
            {
                // An empty header gets a fixed fallback caption, which is stored through the base
                // property.
                if (string.IsNullOrEmpty(base.HeaderText))
                    base.HeaderText = "未命名";
                return base.HeaderText;
            }
            set
            {
                base.HeaderText = value;
            }
        }
    }
}
