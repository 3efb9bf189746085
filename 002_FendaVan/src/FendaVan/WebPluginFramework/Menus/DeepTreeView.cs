/*
 * Renders a div that client script turns into a tree. OnLoad registers the stylesheet and the
 * script file, plus an htc behavior for the deeptree class on IE without HTML5. The render step
 * adds the class, the XSL source and other attributes. PreRender adds a startup script that builds
 * the browser-specific tree object on the div's ClientID. TopXmlSrc and NewMode are kept as plain
 * HTML attributes.
 */
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework.Menus
{
    sealed class DeepTreeView : WebControl
    {
        public DeepTreeView()
            : base(HtmlTextWriterTag.Div)
        { }

        public string TopXmlSrc
        {
            get
            {
                // Returns an empty string instead of null when the attribute was never set.
                return Attributes["TopXmlSrc"] ?? string.Empty;
            }
            set
            {
                Attributes["TopXmlSrc"] = value;
            }
        }

        public string NewMode
        {
            get
            {
                return Attributes["NewMode"] ?? string.Empty; ;
            }
            set
            {
                Attributes["NewMode"] = value;
            }
        }

        private bool IsIE
        {
            get { return BrowserContext.Current.Browser == "IE"; }
        }

        string Prefix
        {
            get
            {
                // Resource names depend on the browser. IE gives "<namespace>.deeptree." and
                // others give "<namespace>.firefox_deeptree.", and "js", "xsl" or "htc" is
                // appended to that.
                return GetType().Namespace + "." + (IsIE ? "" : "firefox_") + "deeptree.";
            }
        }

        string CssName
        {
            get
            {
                string prefix = "deeptree.";
                // Any HTML5 page or non-IE browser gets the "deeptree_h5." stylesheet. Only IE
                // without HTML5 keeps "deeptree.".
                if (AspUtil.IsHtml5() || !IsIE)
                {
                    prefix = "deeptree_h5.";
                }

                return GetType().Namespace + "." + prefix;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            var sb = new System.Text.StringBuilder();
            sb.Append("<link href='");
            sb.Append(TSWebResource.GetUrl(CssName + "css", Assembly.GetExecutingAssembly()));
            sb.Append("' rel='stylesheet' type='text/css'/>");
            sb.Append(string.Format(@"<script language=""javascript"" src=""{0}""></script>",
                TSWebResource.GetUrl(Prefix + "js", Assembly.GetExecutingAssembly())));

            // The htc behavior is added under the same condition that picks the older stylesheet,
            // so the two stay paired.
            if (IsIE && !AspUtil.IsHtml5())
            {
                sb.Append("<style type='text/css'>.deeptree {behavior:url('");
                sb.Append(TSWebResource.GetUrl(Prefix + "htc", Assembly.GetExecutingAssembly()));
                sb.Append("');}</style>");
            }

            // The block is registered under a fixed type and key, so several trees on one page
            // emit the links only once.
            this.Page.ClientScript.RegisterClientScriptBlock(typeof(Util), "DeepTreeView_css", sb.ToString(), false);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute("class", "deeptree");
            string xslPath = TSWebResource.GetUrl(Prefix + "xsl", Assembly.GetExecutingAssembly());
            writer.AddAttribute("XslSrc", xslPath, false);
            writer.AddAttribute("Target", "_Blank");
            writer.AddAttribute("nowrap", "true");

            //id should be assigned directly, or the it will be replace with a new id to give to the rendering html
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            base.AddAttributesToRender(writer);
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);

            // The constructor name matches the script file chosen by Prefix: UI.Deeptree for IE,
            // firefox_deeptree otherwise.
            string uiType = IsIE ? "UI.Deeptree" : "firefox_deeptree";
            string script = "\t<script language=\"javascript\">\r\n\t\tvar deeptree = new " + uiType
                + "(document.getElementById(\"{ClientID}\"));\r\n\t</script>";
            // The {ClientID} placeholder is replaced with the div's rendered id, the same id
            // written in AddAttributesToRender.
            script = script.Replace("{ClientID}", this.ClientID);
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Firefox", script);
        }
    }
}
