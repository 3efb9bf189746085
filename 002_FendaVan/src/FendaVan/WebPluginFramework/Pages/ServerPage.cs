/*
 * Abstract base page that builds the whole HTML document in code instead of from markup. It writes
 * the doctype, an html tag, a head filled by InitHead, a body tag and a form filled by the
 * subclass's InitForm, then a debug literal that collects page info and exception text. When view
 * state is enabled, it is kept on the server through ViewStateUtil.Current. The page carries only
 * the returned numeric id, in the hidden field _PageID, and reads it back on postback to load the
 * state. A startup script sends that id to PageIDRevoker.aspx when the window unloads without
 * posting.
 */
namespace FendaVan.WebPluginFramework.Pages
{
    using Forks.Utils.Configuration;
    using System;
    using System.Globalization;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using FendaVan.WebControls2;

    [ConfigurationEnabled]
    public abstract class ServerPage : SimplePage
    {
        /// <summary>
        /// The same name is used in three places: the hidden field written on save, the
        /// Request.Form read on load, and the getElementById call in the unload script. Renaming it
        /// means changing all three.
        /// </summary>
        private const string PageIDKey = "_PageID";
        /// <summary>
        /// Static, so it is shared by every page in the application. Once a non-null helper is
        /// stored, later calls to InitCustomerServiceHelper are ignored; a null argument leaves the
        /// slot open for a later call.
        /// </summary>
        private static Func<Control> mCustomerServiceHelper;
        /// <summary>
        /// Static and read only in the constructor, so a change affects pages constructed after it
        /// and leaves existing ones alone.
        /// </summary>
        internal static bool EnableTrace;

        protected abstract void InitForm(HtmlForm form);

        public static void InitCustomerServiceHelper(Func<Control> helper)
        {
            if (mCustomerServiceHelper == null)
            {
                mCustomerServiceHelper = helper;
            }
        }

        /// <summary>
        /// Added as the last child of the form, after InitForm has run, so page info and exception
        /// text render below the form's content.
        /// </summary>
        protected LiteralControl mDebugInfo = new LiteralControl();

        protected ServerPage()
        {
            ConfigurationUtil.Fill(this);
            Trace.IsEnabled = EnableTrace;
        }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            // The script returns early when the page has no _PageID field, which happens when view
            // state is off or the state was null. It also returns early when a global __posted is
            // defined. Otherwise it passes the id to addNotify under the application path.
            var script = "\r\nhal.attachEvent(window,'onunload', function() {\r\n\tvar con = document.getElementById('_PageID');\r\n\tif (!con || typeof(__posted) != 'undefined')\r\n\t\treturn;\r\n\r\n\taddNotify(\"" + AspUtil.ApplicationPath + "PageIDRevoker.aspx?id=\" + con.value);\r\n});\r\n";
            ClientScript.RegisterStartupScript(typeof(ServerPage), "RemovePageID", script, true);
        }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            AspUtil.AddDocType(this);
            // Controls render in the order they are added, so the head must be added after this
            // literal and before the body tag.
            this.EAddLiteral("<html xmlns:ts>\n");

            var head = new HtmlHead();
            InitHead(head);
            Controls.Add(head);

            // With BodyScrollable overridden to false, the body tag is written with scroll="no".
            if (BodyScrollable)
                this.EAddLiteral("<body>");
            else
                this.EAddLiteral("<body scroll=\"no\">");

            var form = new HtmlForm();
            InitForm(form);
            Controls.Add(form);
            form.Controls.Add(mDebugInfo);
            this.EAddLiteral("</body></html>");

            // The helper is called again on every page build, so each page gets its own control.
            // It is added after the closing html literal and therefore renders after it.
            if (mCustomerServiceHelper != null)
            {
                Controls.Add(mCustomerServiceHelper());
            }
        }

        protected override void OnPageExecInfo(string pageInfo)
        {
            mDebugInfo.Text += pageInfo;
        }

        protected override void OnException(Exception e)
        {
            mDebugInfo.Text += "<pre>" + HttpUtility.HtmlEncode(e.ToString()) + "</pre>";
        }

        protected virtual bool BodyScrollable
        {
            get { return true; }
        }

        protected virtual void InitHead(HtmlHead head)
        {
            head.Title = Wpf.Settings.ApplicationName;
            head.EAddLiteral("<base target=\"_self\"/>");
            head.EAddLiteral(string.Format("<link rel='shortcut icon' href='{0}' type='image/x-icon' />", WpfPageUrl.ToGlobal("~MainSystem/Images/Favicon.ico")));
            AspUtil.AddIECompatible(head);
        }

        [Obsolete("Use EAddLiteral()")]
        protected static void AddLiteral(Control owner, string literal)
        {
            owner.Controls.Add(new LiteralControl(literal));
        }

        protected static void AddDivBegin(Control owner)
        {
            owner.EAddLiteral("<div>");
        }

        protected static void AddDivEnd(Control owner)
        {
            owner.EAddLiteral("</div>");
        }

        protected static void AddNbsp(Control owner)
        {
            owner.EAddLiteral("&nbsp;");
        }

        protected static void AddNewLine(Control owner)
        {
            owner.EAddLiteral("<br/>");
        }

        [Obsolete("Use TSButton constructor direct")]
        protected static TSButton CreateBtn(string text, EventHandler onClick)
        {
            return new TSButton(text, onClick);
        }

        /// <summary>
        /// A null in view state counts as missing. In that case the creater runs and its result is
        /// stored; a creater that returns null therefore runs again on the next call. A stored
        /// value of another type makes the cast throw InvalidCastException.
        /// </summary>
        protected T GetFromViewState<T>(string key, ObjectCreater<T> creater)
        {
            object value = ViewState[key];
            if (value != null) return (T)value;

            T created = creater();
            ViewState[key] = created;
            return created;
        }

        /// <summary>
        /// Unlike the overload above, the default is returned but never written into view state.
        /// </summary>
        protected T GetFromViewState<T>(string key, T defaultValue)
        {
            object value = ViewState[key];
            if (value != null) return (T)value;
            return defaultValue;
        }

        protected override object LoadPageStateFromPersistenceMedium()
        {
            if (!EnableViewState) return base.LoadPageStateFromPersistenceMedium();

            // The field is absent on a first GET request and whenever the last save went through
            // the base method, so the base loader handles those cases.
            string pageID = Request.Form[PageIDKey];
            if (pageID == null) return base.LoadPageStateFromPersistenceMedium();

            // A value that is not a number, or is out of range for uint, throws here instead of
            // falling back.
            uint id = uint.Parse(pageID, CultureInfo.InvariantCulture);
            // A __CALLBACKID form field marks an ASP.NET client callback, and whether it is
            // present is passed on as a flag.
            return ViewStateUtil.Current.LoadFromPersistenceMedium(id, Request.Form["__CALLBACKID"] != null);
        }

        protected override void SavePageStateToPersistenceMedium(object state)
        {
            // Mono hands a null state to a page that has none to keep; the server's cache takes no null.
            if (!EnableViewState || state == null)
            {
                base.SavePageStateToPersistenceMedium(state);
            }
            else
            {
                uint id = ViewStateUtil.Current.SaveToPersistenceMedium(state);
                // The id is written in invariant culture so that the invariant-culture parse in
                // LoadPageStateFromPersistenceMedium reads it back.
                ClientScript.RegisterHiddenField(PageIDKey, id.ToString(CultureInfo.InvariantCulture));
            }
        }

        protected delegate T ObjectCreater<T>();
    }
}
