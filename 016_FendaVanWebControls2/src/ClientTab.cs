/*
 * Renders a set of tab panels as div elements plus a clickable pager table, and leaves the
 * switching between them to client script. ClientPageView holds only ClientTab children. In
 * OnPreRender it marks the active tab, or every tab when there is no pager, as ClientVisible. It
 * also emits startup script listing the tab divs and writes the active index to a hidden field
 * named after its UniqueID. Render then builds a ClientPagerPanel with one ClientPager cell per
 * tab and places it before or after the panels according to TabPosition. On postback LoadPostData
 * reads the hidden field back, so whatever index it holds on submit becomes ActiveTabIndex.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.Utils;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 仿CS版TabView。
    /// </summary>
    public class ClientPageView : Control, IPostBackDataHandler
    {
        /// <summary>
        /// Swapping in ClientTabCollection makes Controls accept only ClientTab children, which
        /// lets Tabs and the loops below cast each child to ClientTab.
        /// </summary>
        protected override ControlCollection CreateControlCollection()
        {
            return new ClientTabCollection(this);
        }

        public ClientTabCollection Tabs
        {
            get
            {
                return (ClientTabCollection)this.Controls;
            }
        }

        /// <summary>
        /// Not kept in view state: after a postback its value comes from the hidden field read in
        /// LoadPostData, unless page code sets it.
        /// </summary>
        private int mActiveTabIndex;

        public int ActiveTabIndex
        {
            get
            {
                return mActiveTabIndex;
            }
            set
            {
                mActiveTabIndex = value;
            }
        }

        private TabPosition mTabPosition;

        public TabPosition TabPosition
        {
            get
            {
                return mTabPosition;
            }
            set
            {
                mTabPosition = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // With the pager at the bottom, the panels (the child controls) are written before it.
            if (this.TabPosition == WebControls2.TabPosition.Bottom) base.Render(writer);

            if (this.TabPosition != WebControls2.TabPosition.NoTab)
            {
                // The pager panel is built anew on each render and is not added to Controls, so
                // Page is set by hand before the Add calls, which copy it to each ClientPager for
                // its script registration.
                ClientPagerPanel head = new ClientPagerPanel();
                head.Page = this.Page;
                foreach (ClientTab tab in this.Tabs)
                {
                    head.Add(new ClientPager(tab));
                }
                head.RenderControl(writer);
            }
            else
            {
                // With no pager each tab is rendered directly; base.Render is skipped below in
                // this case, so the panels appear once.
                foreach (ClientTab tab in this.Tabs)
                {
                    tab.RenderControl(writer);
                }
            }
            // The panels follow the pager unless the pager is at the bottom: at the top, and on the left.
            if (this.TabPosition == WebControls2.TabPosition.Top || this.TabPosition == WebControls2.TabPosition.Left) base.Render(writer);
        }

        /// <summary>
        /// Must run before Render: ClientVisible, set here, chooses each pager's CSS class and each
        /// panel's class. With no tabs nothing is registered.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (this.Tabs.Count > 0)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "RegisterTabs", GenAddTabsJS(), true);

                if (this.TabPosition == WebControls2.TabPosition.NoTab)
                {
                    foreach (ClientTab tab in this.Tabs)
                    {
                        tab.ClientVisible = true;
                    }
                }
                else
                {
                    // Only the active panel is marked visible; an index outside 0..Count-1 leaves
                    // every panel unmarked.
                    if (ActiveTabIndex >= 0 && ActiveTabIndex < this.Tabs.Count) this.Tabs[ActiveTabIndex].ClientVisible = true;
                }
                // The hidden field's name is UniqueID, so on postback the framework hands its
                // value to this control's LoadPostData.
                Page.ClientScript.RegisterHiddenField(this.UniqueID, this.ActiveTabIndex.ToString());
            }
        }

        /// <summary>
        /// For two tabs the script starts
        /// ClientPageView_ClientTabs[0]=document.getElementById("&lt;ClientID of tab 0&gt;");
        /// followed by the same for index 1, then points ClientPageView_CurrentPanel at the active
        /// tab and ClientPageView_TabIndexField at the hidden field name.
        /// </summary>
        private string GenAddTabsJS()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Tabs.Count; i++)
            {
                sb.Append("ClientPageView_ClientTabs[");
                sb.Append(i);
                sb.Append("]=document.getElementById(\"");
                sb.Append(Tabs[i].ClientID);
                sb.Append("\");");
            }
            // Expects ActiveTabIndex to lie between 0 and Tabs.Count - 1.
            sb.Append("ClientPageView_CurrentPanel= document.getElementById('" + Tabs[ActiveTabIndex].ClientID +"');");
            sb.Append("ClientPageView_TabIndexField='" + this.UniqueID + "';");
            // Only the bottom layout calls the resize function once at startup and hooks it to the
            // window resize event through jQuery.
            if (this.TabPosition == WebControls2.TabPosition.Bottom)
            {
                sb.Append("ClientPageView_BodyResize();");
                sb.Append("$(window).resize(ClientPageView_BodyResize);");
            }
            return sb.ToString();
        }

        #region IPostBackDataHandler Members

        /// <summary>
        /// Returning false reports no change, so RaisePostDataChangedEvent is not called; a missing
        /// field leaves ActiveTabIndex unchanged, and int.Parse throws on a value that is not an
        /// integer.
        /// </summary>
        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string str = postCollection[postDataKey];
            if (str != null)
            {
                ActiveTabIndex = int.Parse(str);
            }
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }
        #endregion
    }

    internal sealed class ClientPagerPanel : Control
    {
        public ClientPagerPanel()
        {
            this.EnableViewState = false;
        }

        /// <summary>
        /// Starts a new table row before the 11th, 21st and later pagers: with 23 tabs currentNo
        /// passes 11 and 21, giving rows of 10, 10 and 3 cells.
        /// </summary>
        public void Add(ClientPager pager)
        {
            currentNo++;
            if (currentNo > 1 && currentNo % 10 == 1)
            {
                Controls.Add(new LiteralControl("</tr><tr>"));
            }
            Controls.Add(pager);
            pager.Page = Page;
        }

        private int currentNo = 0;

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<div class=\"ClientPageView_Pager\"><table><tr>");
            RenderChildren(writer);
            writer.Write("</tr></table></div>");
        }
    }

    internal sealed class ClientPager: Control
    {
        /// <summary>
        /// The tab whose caption, visibility and ClientID this cell renders.
        /// </summary>
        private readonly ClientTab mTab;

        public ClientPager()
        {
            this.EnableViewState = false;
        }

        public ClientPager(ClientTab tab)
        {
            this.mTab = tab;
        }

        private string StyleClass
        {
            get
            {
                if (this.mTab.ClientVisible)
                    return "ClientPageView_Selected";
                else
                    return "ClientPageView_Normal";
            }
        }

        /// <summary>
        /// Shared by every pager in the process; Interlocked keeps ids such as ClientPager__1,
        /// ClientPager__2 distinct across concurrent requests, and a fresh id is taken on each
        /// Render call.
        /// </summary>
        private static int ClientIDCounter = 0;
        private static string GetClientID()
        {
            return "ClientPager__" + Interlocked.Increment(ref ClientIDCounter);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string str = GetClientID();
            // The selected pager tells the client script which cell is current; with the fixed key
            // CurrentPager the registration takes effect once per page.
            if (this.mTab.ClientVisible)
                Page.ClientScript.RegisterStartupScript(typeof(ClientPager), "CurrentPager",
                    "ClientPageView_CurrentPager=document.getElementById('" + str + "');\n",
                    true);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, str);
            // Clicking passes this cell and the tab's div, found by the same ClientID that
            // ClientTab renders as its id.
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick,
                "javascript:ClientPageView_SwitchToPanel(this, document.getElementById('" +
                this.mTab.ClientID +
                "'))");
            writer.AddAttribute(HtmlTextWriterAttribute.Class, this.StyleClass);
            writer.RenderBeginTag(HtmlTextWriterTag.Td);
            // The caption is HTML-encoded before it is written.
            writer.WriteEncodedText(this.mTab.Caption);
            writer.RenderEndTag();
        }
    }

    public class ClientTab : Control, INamingContainer
    {
        public ClientTab()
            : this(string.Empty)
        {
        }

        public ClientTab(string caption)
        {
            Caption = caption;
        }

        private string mCaption;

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
        /// Not persisted; ClientPageView.OnPreRender sets it during each request, so it reads false
        /// until then.
        /// </summary>
        private bool mClientVisible;

        public bool ClientVisible
        {
            get
            {
                return mClientVisible;
            }
            internal set
            {
                mClientVisible = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // The id equals ClientID so the startup script and the pager onclick can find this
            // div; the class differs by ClientVisible and the stylesheet decides how each looks.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, ClientVisible ? "ClientPageView_Tab" : "ClientPageView_Tab_DisplyNone");
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            RenderChildren(writer);
            writer.RenderEndTag();
        }
    }

    public class ClientTabCollection : ControlCollection
    {
        public ClientTabCollection(Control owner)
            : base(owner)
        {
        }

        public override void Add(Control child)
        {
            // The casts in the indexer and in ClientPageView rely on each child being a ClientTab;
            // Add and AddAt both pass it through PCheck.Assert first.
            PCheck.Assert(child is ClientTab);
            base.Add(child);
        }

        public override void AddAt(int index, Control child)
        {
            PCheck.Assert(child is ClientTab);
            base.AddAt(index, child);
        }

        public new ClientTab this[int index]
        {
            get
            {
                return (ClientTab)base[index];
            }
        }
    }
}
