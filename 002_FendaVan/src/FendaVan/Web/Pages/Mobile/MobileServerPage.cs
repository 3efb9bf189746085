/*
 * Base page for mobile pages that builds the whole XHTML skeleton in code and keeps view state on
 * the server. FrameworkInitialize writes the head, a header bar with an optional greeting and
 * sign-out link, and a form whose first child is a breadcrumb caption control, then calls the
 * derived InitForm to fill that form. View state is saved through ViewStateUtil, which returns a
 * numeric page ID; the page posts that ID back in a hidden field so the state can be loaded again.
 * At PreRender a startup script can be added that reloads a hidden keep-cookie page every 30
 * seconds.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Pages;

namespace FendaVan.Web.Pages.Mobile
{
    public abstract class MobileServerPage: SimplePage
    {
        #region ViewState

        /// <summary>
        /// Hidden form field name; SavePageStateToPersistenceMedium writes it and
        /// LoadPageStateFromPersistenceMedium reads it, so both must use the same key.
        /// </summary>
        const string PageIDKey = "_PageID";

        /// <summary>
        /// 从持久存储器中载入对象状态
        /// </summary>
        /// <returns></returns>
        protected override object LoadPageStateFromPersistenceMedium()
        {
            if(!EnableViewState) return base.LoadPageStateFromPersistenceMedium();
            string pageIDRawValue = Request.Form[PageIDKey];
            // No posted ID means the state was not stored through ViewStateUtil, for example on a
            // first request or when a null state went to the base method, so the base loader
            // handles it.
            if(pageIDRawValue == null) return base.LoadPageStateFromPersistenceMedium();
            // A value that is not a decimal number within uint range makes uint.Parse throw here.
            uint pageID = uint.Parse(pageIDRawValue, CultureInfo.InvariantCulture);
            // The second argument is true when the post carries ASP.NET's __CALLBACKID field, i.e.
            // the request is a client callback.
            return ViewStateUtil.Current.LoadFromPersistenceMedium(pageID, Request.Form["__CALLBACKID"] != null);
        }

        /// <summary>
        /// 序列化指定的对象，将页面状态保存到持久存储区
        /// </summary>
        /// <param name="state"></param>
        protected override void SavePageStateToPersistenceMedium(object state)
        {
            // Mono hands a null state to a page that has none to keep; the server's cache takes no null.
            if (!EnableViewState || state == null)
            {
                base.SavePageStateToPersistenceMedium(state);
                return;
            }
            // The state goes to the server-side store and only the returned ID reaches the client,
            // in the hidden field registered on the next line.
            uint pageID = ViewStateUtil.Current.SaveToPersistenceMedium(state);
            ClientScript.RegisterHiddenField(PageIDKey, pageID.ToString(CultureInfo.InvariantCulture));
        }

        #endregion

        #region Keep Cookie

        /// <summary>
        /// Derived pages override this with false to leave out the keep-cookie iframe and script.
        /// </summary>
        protected virtual bool KeepCookie
        {
            get { return true; }
        }

        /// <summary>
        /// 触发 System.Web.UI.Control.PreRender 事件。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            doKeepCookie();
        }

        private void doKeepCookie()
        {
            if (!KeepCookie) return;
            // Hidden iframe plus a timer that reloads it every 30000 ms (30 s) and then schedules
            // itself again, so the reloads repeat for as long as the page stays open.
            string script = @"<iframe style='display:none' src='{PageUrl}?AutoRefreshPage=1' id='frmKeepCookiePage'></iframe>
<script language='javascript'>
function keepCookie(){
	document.getElementById('frmKeepCookiePage').contentWindow.location.reload(true);
	setTimeout(""keepCookie()"",30000);
}
setTimeout(""keepCookie()"",30000);
</script>
";
            // Fills the {PageUrl} placeholder; the query string AutoRefreshPage=1 stays appended
            // after the resolved URL.
            script = script.Replace("{PageUrl}", WpfPageUrl.ToGlobal("~MainSystem/Mobile/KeepCookie.aspx"));
            ClientScript.RegisterStartupScript(GetType(), "KeepCookie", script);
        }
        #endregion

        /// <summary>
        /// String.Replace swaps every occurrence of "管理系统" for "手机管理系统"; a name without that text
        /// is used unchanged.
        /// </summary>
        protected static readonly string ApplicationName = Wpf.Settings.ApplicationName.Replace("管理系统", "手机管理系统");

        /// <summary>
        /// Renders the breadcrumb: a home link, " &gt; " and the caption when Caption is set,
        /// otherwise the home caption alone as plain text.
        /// </summary>
        private class MobileCaption : Control
        {
            public string HomeCaption { get; set; }

            public string HomeUrl { get; set; }

            public string Caption { get; set; }

            protected override void Render(HtmlTextWriter writer)
            {
                if (String.IsNullOrEmpty(HomeCaption))
                {
                    // The fallback is stored back into HomeCaption, so it is looked up only on the
                    // first render.
                    HomeCaption = SystemNames.Current[Wpf.SubSystem];
                }
                if(!String.IsNullOrEmpty(Caption))
                {
                    String url = HomeUrl;
                    if(String.IsNullOrEmpty(url))
                    {
                        // Without a HomeUrl the link goes to the mobile default page, with its URL
                        // passed through AspUtil.AddTimeStampToUrl.
                        url = AspUtil.AddTimeStampToUrl(WpfPageUrl.ToGlobal("~/Mobile/Default.aspx"));
                    }
                    writer.Write(String.Format("<a href=\"{0}\">{1}</a>", url, HomeCaption));
                    writer.Write(" > ");
                    writer.Write(Caption);
                }else
                {
                    writer.Write(HomeCaption);
                }
            }
        }

        /// <summary>
        /// Set only in FrameworkInitialize; Caption, HomeUrl and HomeCaption throw
        /// NullReferenceException if used before that.
        /// </summary>
        private MobileCaption mCaption;

        protected string Caption
        {
            get { return mCaption.Caption; }
            set { mCaption.Caption = value; }
        }

        protected string HomeUrl
        {
            get { return mCaption.HomeUrl; }
            set { mCaption.HomeUrl = value; }
        }

        protected string HomeCaption
        {
            get { return mCaption.HomeCaption; }
            set { mCaption.HomeCaption = value; }
        }

        protected override void RegisterEnvironment()
        {
            AspUtil.RegisterMobileEnvironment(this);
        }

        private HtmlForm mForm;

        protected HtmlForm Form
        {
            get { return mForm; }
        }

        /// <summary>
        /// Called from FrameworkInitialize once Form exists and already holds the caption control;
        /// derived pages add their controls to Form here.
        /// </summary>
        protected abstract void InitForm();

        /// <summary>
        /// Order matters: the opening markup, head and header are added first, then the form and
        /// InitForm's content, and the closing tags last, so the page body renders between
        /// &lt;body&gt; and &lt;/body&gt;.
        /// </summary>
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            this.EAddLiteral(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Strict//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd"">
<html xmlns=""http://www.w3.org/1999/xhtml"">");
            HtmlHead head = new HtmlHead();
            head.EAddLiteral(@"<meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8""/>");
            head.EAddLiteral(@"<meta http-equiv=""Cache-Control"" content=""no-cache""/>");
            head.EAddLiteral(@"<meta name=""viewport"" content=""width=device-width; initial-scale=1.0;  minimum-scale=1.0; maximum-scale=1.0""/>");
            head.Title = ApplicationName;
            this.EAdd(head);

            this.EAddLiteral(@"<body>");
            System.Web.UI.WebControls.Panel header = this.EAdd(new System.Web.UI.WebControls.Panel());
            header.Style.Add(HtmlTextWriterStyle.Width, "100%");
            header.CssClass = "head";
            
            System.Web.UI.WebControls.Panel headerTitle = header.EAdd(new System.Web.UI.WebControls.Panel());
            headerTitle.Controls.Add(new LiteralControl("<h1 style='font-size:130%'>青花瓷软件</h1>"));
            // The greeting and sign-out link are added only for a signed-in user, pinned to the
            // top right corner of the header.
            if (CurrentUser != null)
            {
                System.Web.UI.WebControls.Panel userPanel = header.EAdd(new System.Web.UI.WebControls.Panel());
                userPanel.Style.Add("position", "absolute");
                userPanel.Style.Add("right", "0px");
                userPanel.Style.Add("top", "0px");

                userPanel.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
                userPanel.Controls.Add(new LiteralControl(string.Format("你好,{0} ", CurrentUser.Name)));
                userPanel.Controls.Add(new System.Web.UI.WebControls.HyperLink() { Text = "注销", NavigateUrl = WpfPageUrl.ToGlobal("~MainSystem/Mobile/Login.aspx") });

            }

            mForm = new HtmlForm();
            mCaption = new MobileCaption();
            // Added before InitForm runs, so the breadcrumb renders above every control the
            // derived page puts in the form.
            Form.Controls.Add(mCaption);
            this.EAdd(mForm);
            InitForm();
            this.EAddLiteral("</body></html>");	
        }
    }
}
