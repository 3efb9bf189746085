/*
 * A container control that lists OutlookPanels declared as inner markup. CreateChildControls puts
 * a generated OutlookPanelTitle before each panel, in list order. OnPreRender registers
 * outlookbar.css and outlookbar.js. Render wraps all children in a div with class OB_OutlookBar
 * and any width or height set on the control.
 */
using System;
using System.Web.UI;
using Forks.EnterpriseServices;

namespace FendaVan.WebControls2
{
    [ToolboxData("<{0}:OutlookBar runat=server></{0}:OutlookBar>")]
    [ParseChildren(true)]
    public class OutlookBar : AggregateControl
    {
        /// <summary>
        /// Filled by the page parser through the InnerProperty persistence below. No panel appears
        /// in Controls until CreateChildControls runs.
        /// </summary>
        private OutlookPanelCollection mPanels = new OutlookPanelCollection();
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public OutlookPanelCollection Panels
        {
            get
            {
                return mPanels;
            }
        }

        protected override void CreateChildControls()
        {
            foreach (OutlookPanel panel in Panels)
            {
                OutlookPanelTitle title = new OutlookPanelTitle(panel);
                Controls.Add(title);
                Controls.Add(panel);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            Util.RegisterCss(Page, "outlookbar.css");
            Util.RegisterJavaScript(Page, "outlookbar.js");
            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Style attributes must be added before RenderBeginTag, because HtmlTextWriter applies
            // pending attributes to the next opened tag.
            if (!Width.IsEmpty)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
            if (!Height.IsEmpty)
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, Height.ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "OB_OutlookBar");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            base.Render(writer);
            writer.RenderEndTag();

        }
    }
}
