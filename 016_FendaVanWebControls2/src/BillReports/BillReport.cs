using System;
using System.Web.UI.WebControls;
using Forks.Utils;
using Forks.Drawing;
using System.Web.UI;
using System.Drawing;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// An ASP.NET control that renders a report made of bands. CreateChildControls first merges the
    /// report font into each band's styles, then builds every band's controls. With no paging list
    /// band the bands are rendered once. Otherwise the whole band set is rendered again into a new
    /// page container, as long as the list band reports more pages. Bands with a left or top offset
    /// are wrapped in absolutely positioned divs.
    /// </summary>
    public class BillReport:Control 
    {
        readonly BandCollection mBands = new BandCollection();
        public BandCollection Bands
        {
            get { return mBands; }
        }

        Forks.Drawing.Font mFont = Forks.Drawing.Font.Empty;
        public Forks.Drawing.Font Font
        {
            get { return mFont; }
            set { mFont = value; }
        }

        Unit mPageHeight;

        public Unit PageHeight { get => mPageHeight; set => mPageHeight = value; }

        /// <summary>
        /// A report without a paging list band counts as a single page.
        /// </summary>
        public int PagesCount
        {
            get
            {
                if (Bands.ListBand == null)
                    return 1;
                return this.Bands.ListBand.PageCount;
            }
        }

        protected override void CreateChildControls()
        {
            // A widget built from the report font is passed to each band so bands can merge it
            // into their own styles before any controls are created.
            TextWidget textWidget = new TextWidget(string.Empty, this.Font);
            foreach (Band item in this.Bands)
            {
                item.MergeStyles(textWidget);
            }
            if (this.Bands.ListBand == null)
            {
                foreach (Band item in this.Bands)
                {
                    base.Controls.Add(this.CreateBandControls(item));
                }
            }
            else
            {
                // Page tops advance by PageHeight for each page. With a PageHeight of 297mm the
                // containers are placed at 0mm, 297mm, 594mm and so on. The do-while always
                // produces at least one page.
                Unit height = new Unit(0.0, GetUnitType(PageHeight));
                do
                {
                    Control control = CreatePageContainer(height);
                    height = new Unit(height.Value + PageHeight.Value, GetUnitType(PageHeight));
                    foreach (Band item2 in this.Bands)
                    {
                        control.Controls.Add(this.CreateBandControls(item2));
                    }
                    base.Controls.Add(control);
                }
                while (this.Bands.ListBand.HasMorePages);
            }
        }

        /// <summary>
        /// An empty Unit gives default(UnitType) rather than its Type.
        /// </summary>
        private static UnitType GetUnitType(Unit unit)
        {
            if (unit.IsEmpty)
            {
                return default(UnitType);
            }
            return unit.Type;
        }

        /// <summary>
        /// A div that is moved to an absolute top only when the height is non-empty; otherwise it
        /// is left in normal flow.
        /// </summary>
        static Control CreatePageContainer(Unit height)
        {
            System.Web.UI.HtmlControls.HtmlGenericControl htmlGenericControl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            if (!height.IsEmpty)
            {
                htmlGenericControl.Style[HtmlTextWriterStyle.Top] = height.ToString();
                htmlGenericControl.Style[HtmlTextWriterStyle.Position] = "absolute";
            }
            return htmlGenericControl;
        }

        Control CreateBandControls(Band b)
        {
            // A band with neither offset is added directly, without a wrapper.
            if (b.Left.IsEmpty && b.Top.IsEmpty)
            {
                return b.CreateControls(this);
            }
            System.Web.UI.HtmlControls.HtmlGenericControl htmlGenericControl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
            if (!b.Left.IsEmpty)
            {
                htmlGenericControl.Style[HtmlTextWriterStyle.Left] = b.Left.ToString();
            }
            if (!b.Top.IsEmpty)
            {
                htmlGenericControl.Style[HtmlTextWriterStyle.Top] = b.Top.ToString();
            }
            htmlGenericControl.Style[HtmlTextWriterStyle.Position] = "absolute";
            htmlGenericControl.Controls.Add(b.CreateControls(this));
            return htmlGenericControl;
        }

        /// <summary>
        /// Without a paging list band the report is always page 1 of 1.
        /// </summary>
        internal PageNo CurrentPage
        {
            get
            {
                if (Bands.ListBand == null)
                    return new PageNo(1,1);
                return this.Bands.ListBand.CurrentPage;
            }
        }
    }
}
