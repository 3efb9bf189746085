/*
 * The clickable header that OutlookBar creates for each panel. It renders a div with class
 * OB_PanelTitle, shows the panel's Caption as encoded text, and on click calls OB_switchTo with
 * the panel element found by its ClientID. It keeps no view state and accepts no child controls.
 */
using System.Web.UI;
using Forks.EnterpriseServices;

namespace FendaVan.WebControls2
{
    sealed internal class OutlookPanelTitle : Control
    {
        private readonly OutlookPanel mPanel;

        public OutlookPanelTitle(OutlookPanel panel)
        {
            mPanel = panel;
            // The title is rebuilt from its panel each time CreateChildControls runs, so it has
            // nothing of its own to persist.
            EnableViewState = false;
        }

        /// <summary>
        /// EmptyControlCollection rejects Add calls, so this header can never have children.
        /// </summary>
        protected override ControlCollection CreateControlCollection()
        {
            return new EmptyControlCollection(this);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            //Panle.Caption属性是标题。
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "OB_PanelTitle");
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "OB_switchTo(document.all['" + mPanel.ClientID + "']);");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.WriteEncodedText(mPanel.Caption);
            writer.RenderEndTag();
        }
    }
}
