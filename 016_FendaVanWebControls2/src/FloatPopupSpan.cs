/*
 * Container element that links mouse hovering over itself to a popup panel on the client. Both the
 * span and the panel get onmouseover and onmouseout calls that name the panel's client id. A
 * startup script passes both client ids to FloatPopup_Init.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.Utils;

namespace FendaVan.WebControls2
{
    public class FloatPopupSpan : HtmlContainerControl
    {
        private readonly Panel mPopupPanel;

        public FloatPopupSpan(Panel popupPanel)
        {
            // The panel is required, because every handler string reads its ClientID.
            PCheck.IsNotNull(popupPanel, "popupPanel");
            mPopupPanel = popupPanel;
        }

        private string MouseOverEventHandler
        {
            get { return "FloatPopup_onmouseover('" + mPopupPanel.ClientID + "')"; }
        }

        private string MouseOutEventHandler
        {
            get { return "FloatPopup_onmouseout('" + mPopupPanel.ClientID + "')"; }
        }

        protected override void RenderAttributes(HtmlTextWriter writer)
        {
            base.RenderAttributes(writer);
            writer.WriteAttribute("onmouseover", MouseOverEventHandler);
            writer.WriteAttribute("onmouseout", MouseOutEventHandler);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The panel gets the same handlers as the span, so moving the pointer from the span
            // onto the panel calls the same client functions.
            mPopupPanel.Attributes.Add("onmouseover", MouseOverEventHandler);
            mPopupPanel.Attributes.Add("onmouseout", MouseOutEventHandler);
            string script = string.Format("FloatPopup_Init('{0}', '{1}');\n", mPopupPanel.ClientID, ClientID);
            // The script is keyed by this control's ClientID, so several spans on one page each
            // get their own init call.
            Page.ClientScript.RegisterStartupScript(typeof(FloatPopupSpan), ClientID, script, true);
        }
    }
}
