/*
 * A collapsible panel inside an OutlookBar, holding a caption and an expanded flag. It renders its
 * children in a div whose id is its ClientID. OutlookPanelTitle's click handler looks the panel up
 * by that id. Expand chooses the CSS class, OB_Panel when expanded and OB_PanelHidden otherwise.
 */
using System.Web.UI;
using System.ComponentModel;
using Forks.EnterpriseServices;

namespace FendaVan.WebControls2
{
    //因为OutlookPanel是OutlookBar的属性, OutlookPanel里的Title不会被解析成子控件, 所以必须用下面的属性
    [PersistChildren(true)]
    [DefaultProperty("Caption")]
    [ToolboxData("<{0}:OutlookPanel runat=server></{0}:OutlookPanel>")]
    public class OutlookPanel : Control
    {
        /// <summary>
        /// Starts as an empty string rather than null. OutlookPanelTitle writes it as encoded text.
        /// </summary>
        private string mCaption = "";

        [Category("Appearance")]
        [DefaultValue("")]
        public string Caption
        {
            get
            {
                return mCaption;
            }
            set
            {
                mCaption = value;
            }
        }

        /// <summary>
        /// Defaults to true, so a panel renders expanded unless the markup or code sets Expand to
        /// false.
        /// </summary>
        private bool mExpand = true;

        [DefaultValue(true)]
        public bool Expand
        {
            get
            {
                return mExpand;
            }
            set
            {
                mExpand = value;
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            output.AddAttribute(HtmlTextWriterAttribute.Class, GetStyleClass());
            output.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            output.RenderBeginTag(HtmlTextWriterTag.Div);
            base.Render(output);
            output.RenderEndTag();
        }

        private string GetStyleClass()
        {
            if (Expand)
                return "OB_Panel";
            else
                return "OB_PanelHidden";
        }
    }
}
