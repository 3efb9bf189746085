/*
 * Base page that sets up the browser context and control environment before the page runs. It
 * turns postback and request exceptions into an alert or HTML-encoded text. After a redirect it
 * shows a message, cached under an id carried in the URL, as a JavaScript alert. A stopwatch
 * starts at construction; at PreRenderComplete, non-mobile pages either append a SQL and timing
 * panel or store a PageDebugInfo row, depending on a database setting. Pages also send no-cache
 * headers and add a help link when a help page exists for the menu identity taken from the query
 * string or URL path.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.Utils.Configuration;
using Forks.Utils.Data;
using Forks.Utils.IO;
using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework.Pages
{
    /// <summary>
    /// The simple no-authorized page
    /// </summary>
    public abstract class SimplePage : Page, IServerPage
    {
        /// <summary>
        /// Cache keys for redirect messages are this prefix plus the id carried in the "msgid"
        /// query value.
        /// </summary>
        const string mMsgPrefix = "msg_";
        /// <summary>
        /// Shared by all pages and incremented with Interlocked, so concurrent redirects get
        /// distinct ids.
        /// </summary>
        static int mMsgID = 0;
        private string mMenuIdentity;
        /// <summary>
        /// Caches the menu identity per relative path for the life of the process; a path that
        /// matches no menu is cached as an empty string.
        /// </summary>
        static readonly ConcurrentDictionary<string, string> pathToMenuDic = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Started in the constructor and stopped in RenderDebugInfo, so the reported page time
        /// spans construction to PreRenderComplete.
        /// </summary>
        readonly Stopwatch mPageBench = new Stopwatch();
        /// <summary>
        /// HTML that Render writes after all of the page's own markup: exception dumps from
        /// OnException and the debug panel.
        /// </summary>
        string mInfo = string.Empty;

        static SimplePage()
        {
            // Turns on the SQL performance records that AppendDebugInfo and SaveDebugInfo later
            // read.
            SqlUtilTracer.EnablePerfLog = true;
        }

        /// <summary>
        /// Mono's multi-line TextBox starts its text on a new line after the writer's indent, which the browser keeps as
        /// leading tabs of the text (posted back, one more level each time): pages are written without indent.
        /// </summary>
        protected override HtmlTextWriter CreateHtmlTextWriter(TextWriter tw)
        {
            return new HtmlTextWriter(tw, string.Empty);
        }

        protected SimplePage()
        {
            EnableEventValidation = false;
            mPageBench.Start();
            SqlUtilTracer.PerfRec.GetEnumerator();
        }

        protected virtual void InitBrowserContext(BrowserContext context) { }

        protected override void FrameworkInitialize()
        {
            // Subclasses adjust the context first. SubSystem and MainSystemRootUrl are assigned
            // afterwards, so values an override sets for those two are replaced.
            InitBrowserContext(BrowserContext.Current);
            BrowserContext.Current.SubSystem = Wpf.SubSystem;
            BrowserContext.Current.MainSystemRootUrl = WpfPageUrl.MainSystemRootUrl;
            base.FrameworkInitialize();
        }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
            RegisterEnvironment();
        }

        protected virtual void RegisterEnvironment()
        {
            AspUtil.RegisterWebControlEnvironment(this);
        }

        protected WpfUser CurrentUser
        {
            get { return User as WpfUser; }
        }

        protected override void RaisePostBackEvent(IPostBackEventHandler sourceControl, string eventArgument)
        {
            try
            {
                // Exceptions from control event handlers stop here: the user gets an alert and
                // OnException appends the stack trace, so the page still renders.
                base.RaisePostBackEvent(sourceControl, eventArgument);
            }
            catch (Exception ex)
            {
                AlertPostBackException(ex);
                OnException(ex);
            }
        }

        /// <summary>
        /// 回发页面错误时弹窗提示消息
        /// </summary>
        /// <param name="err"></param>
        protected virtual void AlertPostBackException(Exception err)
        {
            AspUtil.Alert(this, GetExceptionMessage(err));
        }

        protected string GetExceptionMessage(Exception ex)
        {
            // Only a ShowDetailedError value that is present and true gives the full ToString with
            // stack trace; otherwise only the message is shown.
            var showDetail = Config.Current["ShowDetailedError"];
            if (showDetail != null && (bool)showDetail)
                return ex.ToString();
            return ex.Message;
        }

        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void ProcessRequest(HttpContext context)
        {
            // Set before the page runs so code reading Thread.CurrentPrincipal sees the request's
            // user.
            Thread.CurrentPrincipal = context.User;
            try
            {
                AppRelativeTemplateSourceDirectory = context.Request.AppRelativeCurrentExecutionFilePath;
                base.ProcessRequest(context);
            }
            catch (Exception ex)
            {
                // Any failure during processing is written to the response as HTML-encoded text
                // inside pre tags instead of propagating further.
                HttpResponse res = context.Response;
                res.Write("<pre>");
                res.Write(HttpUtility.HtmlEncode(ex.ToString()));
                res.Write("</pre>");
            }
        }

        void IServerPage.OnException(Exception e)
        {
            // Interface callers always get only the message, whatever ShowDetailedError says, and
            // then the same hook that postback errors use.
            AspUtil.Alert(this, e.Message);
            OnException(e);
        }


        /// <summary>
        /// 为了避免添删改等对话框回车时再次提交同一操作，因此执行提交后采用本方法进行页面的定向转移
        /// </summary>
        /// <param name="msg"> 弹出框的提示信息</param>
        public void ReloadAndAlert(string msg)
        {
            RedirectAndAlert(Request.RawUrl, msg);
        }

        /// <summary>
        /// Redirects the and alert.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="msg">要点提示的消息。注意如果消息包含回车，则消息框不显示</param>
        public void RedirectAndAlert(string url, string msg)
        {
            if (msg != null)
            {
                // For example, id 41 stores the message under "msg_41", and the URL gets msgid=41.
                int id = Interlocked.Increment(ref mMsgID);
                // The entry lives five minutes from now and is NotRemovable, so memory pressure
                // does not drop it before the redirected page reads it. A page loaded later than
                // that shows no alert.
                Cache.Add(mMsgPrefix + id, msg, null, DateTime.Now.AddMinutes(5), Cache.NoSlidingExpiration,
                          CacheItemPriority.NotRemovable, null);
                url = AspUtil.UpdateUrlParam(url, "msgid", id.ToString());
            }
            // A null message redirects without adding msgid.
            AspUtil.Redirect(url);
        }

        /// <summary>
        /// 提供给子页面的异常处理钩子
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnException(Exception e)
        {
            mInfo += "<PRE>" + HttpUtility.HtmlEncode(Convert.ToString(e)) + "</PRE>";
        }

        /// <summary>
        /// Call this at last of render
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRenderComplete(EventArgs e)
        {
            base.OnPreRenderComplete(e);
            // Mobile browsers get no debug output, and the stopwatch is not stopped for them.
            if (!BrowserContext.Current.IsMobile)
            {
                OnPageExecInfo(GenRunInfo());
            }

            string id = Request.QueryString["msgid"];
            if (id != null)
            {
                string key = mMsgPrefix + id;
                string msg = (string)Cache[key];
                if (msg != null)
                {
                    // Removing the entry on first read shows the message once; reloading the same
                    // URL with that msgid alerts nothing.
                    Cache.Remove(key);
                    string js = "alert('" + AspUtil.ConvertToJSAlertString(msg) + "');";
                    ClientScript.RegisterStartupScript(GetType(), "AlertScript", js, true);
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // These headers keep the browser from caching the page, so back navigation fetches it
            // again.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.Cache.SetNoStore();
            Response.AddHeader("Progma", "no-cache");
            Response.AddHeader("Expires", "-1");
            RegisterHelpUrl();
        }

        static string __HelpText
        {
            get
            {
                // The HelpIconContent global variable, when present, replaces the default link
                // text "帮助".
                if (Config.GlobalVars.ContainsKey("HelpIconContent"))
                {
                    return (string)Config.GlobalVars["HelpIconContent"];
                }
                return "帮助";
            }
        }

        private void RegisterHelpUrl()
        {
            // Without a menu identity no help link is added.
            if (string.IsNullOrEmpty(MenuIdentity))
                return;

            // The first dot-separated segment names the docs folder; for example,
            // "Sales.Order.List" looks for "~/Docs/Sales/Sales.Order.List/index.html".
            var systemName = MenuIdentity.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)[0];

            var helpUrl = string.Format("~/Docs/{0}/{1}/index.html", systemName, MenuIdentity);
            var localPath = Request.MapPath(helpUrl);

            if (FS.FileExists(localPath))
            {
                // The hidden field carries the mapped URL to the script, which appends a link to
                // every h1 and .pagetitle element.
                this.Page.ClientScript.RegisterHiddenField("__HelpUrl__", WpfPageUrl.ToGlobal(helpUrl));
                var js = @"
    var link = $(""<a id='helplink' target='_blank'>{HelpText}</a>"");
    link.attr('href', $('#__HelpUrl__').val());
    link.appendTo($('h1,.pagetitle'));".Replace("{HelpText}", __HelpText);
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "Help", js, true);
            }
        }


        /// <summary>
        /// 界面菜单的身份验证标示
        /// </summary>
        protected string MenuIdentity
        {
            get
            {
                // An empty identity is not kept here, so each read calls GetMenuIdentity again;
                // the path dictionary still avoids repeated menu searches.
                if (string.IsNullOrEmpty(mMenuIdentity))
                {
                    mMenuIdentity = GetMenuIdentity();
                }
                return mMenuIdentity;
            }
        }

        string GetMenuIdentity()
        {
            // A MenuIdentity query value takes precedence over path matching.
            if (!string.IsNullOrEmpty(Request.QueryString["MenuIdentity"]))
                return Request.QueryString["MenuIdentity"];

            // The path after the application path, with its ID and uid parameters removed, so the
            // same page opened for different records maps to one cache key.
            var relativePath = AspUtil.RemoveUrlParam(AspUtil.RemoveUrlParam(Request.Url.PathAndQuery.Substring(AspUtil.ApplicationPath.Length), "ID")
                , "uid");
            return GetMenuIdentityFromPath(relativePath);
        }


        static string GetMenuIdentityFromPath(string relativePath)
        {
            // GetOrAdd may run the lookup more than once for the same path under concurrency, but
            // only one result is kept, and it never refreshes afterwards.
            return pathToMenuDic.GetOrAdd(relativePath, DoGetMenuIdentityFromPath);
        }

        static string DoGetMenuIdentityFromPath(string relativePath)
        {
            // When several menus match, the first one enumerated wins.
            var myMenu = PluginManager.Current.GlobalMenuResources.Values.FirstOrDefault(m => m.MatchRelativePath(relativePath));
            if (myMenu != null)
            {
                return myMenu.Identity;
            }
            return string.Empty;
        }

        /// <summary>
        /// 是否保存界面调试信息到保存到数据库中。
        /// 保存设置放在数据库中，以便能够实时更改设置并且影响到所有应用程序。
        /// </summary>
        static bool SavePageDebugInfo
        {
            // Read anew on each call through a new WpfWebConfig, so a change to the stored setting
            // affects the next page.
            get { return new WpfWebConfig().SavePageDebugInfo.Value; }
        }

        protected virtual void OnPageExecInfo(string pageInfo)
        {
            mInfo += pageInfo;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            // mInfo is written after the page's closing markup.
            writer.Write(mInfo);
        }

        private string GenRunInfo()
        {
            var sb = new StringBuilder();
            using (var w = new HtmlTextWriter(new StringWriter(sb)))
            {
                RenderDebugInfo(w);
            }

            return sb.ToString();
        }

        void RenderDebugInfo(TextWriter writer)
        {
            mPageBench.Stop();
            // The debug data is either rendered or saved, never both; when it is saved, GenRunInfo
            // returns an empty string.
            if (!SavePageDebugInfo)
            {
                AppendDebugInfo(writer);
            }
            else
            {
                SaveDebugInfo();
            }
        }

        /// <summary>
        /// Appends the debug info.
        /// </summary>
        /// <param name="writer">The writer.</param>
        private void AppendDebugInfo(TextWriter writer)
        {
            // The PrintInVisible wrapper holds the summary line, and the SQL list stays hidden
            // until the "详细" link toggles #sqlDetail.
            writer.Write("<div class='PrintInVisible'>");

            int recCount = SqlUtilTracer.PerfRec.Count;
            int totalMs = SqlUtilTracer.PerfRec.TotalTime;
            writer.Write("SQL语句个数：<b>");
            writer.Write(recCount);
            writer.Write("</b>&nbsp;&nbsp;&nbsp;SQL总执行时间：<b>");
            writer.Write(totalMs);
            writer.Write("</b>&nbsp;毫秒&nbsp;&nbsp;&nbsp;");
            writer.Write("页面总执行时间：<b>");
            writer.Write(mPageBench.ElapsedMilliseconds);
            writer.Write("</b>&nbsp;毫秒&nbsp;&nbsp;&nbsp;");
            writer.Write("<a onclick=\"$('#sqlDetail').toggle();return false;\" href='#'>详细</a><br><br>");
            writer.Write(
                "<div style=\"display: none; BACKGROUND-COLOR: #ffffcc\" id='sqlDetail'><TABLE id='Table1' width='100%'><tr><td style='BACKGROUND-COLOR: lightgoldenrodyellow'>");
            int n = 1;
            foreach (SqlUtilTraceRec rec in SqlUtilTracer.PerfRec)
            {
                writer.Write(n);
                writer.Write(". <pre>");
                writer.Write(rec.Sql);
                writer.Write("</pre>&nbsp;&nbsp;执行时间&nbsp;&nbsp;");
                writer.Write(rec.Duration);
                writer.Write("&nbsp;&nbsp;连接:&nbsp;&nbsp;");
                writer.Write(rec.ConnectionId);
                writer.Write("<br/><br/>");
                n++;
            }
            writer.Write("当前页面URL:" + Request.RawUrl);
            writer.Write("<br/>");
            writer.Write("当前页面模块:" + GetPluginName());
            writer.Write("</td></tr></TABLE></div>");
            writer.Write("</div>");
        }

        private void SaveDebugInfo()
        {
            var dbgInfo = new PageDebugInfo();
            dbgInfo.Time = BLContext.Now;
            dbgInfo.System = Wpf.SubSystem;
            dbgInfo.Plugin = GetPluginName();
            dbgInfo.Username = User.Identity.Name;
            // UserTag is recorded only for a named user whose principal is a WpfUser.
            if (!string.IsNullOrEmpty(dbgInfo.Username))
            {
                var user = User as WpfUser;
                if (user != null)
                {
                    dbgInfo.UserTag = user.UserTag.ToString();
                }
            }
            dbgInfo.Url = Request.RawUrl;
            dbgInfo.HttpMethod = Request.HttpMethod;
            dbgInfo.SqlCount = SqlUtilTracer.PerfRec.Count;
            dbgInfo.SqlTotalTime = SqlUtilTracer.PerfRec.TotalTime;
            foreach (SqlUtilTraceRec rec in SqlUtilTracer.PerfRec)
            {
                dbgInfo.Sqls.Add(new PageDebugInfo_Sql { Sql = rec.Sql, SqlTime = rec.Duration, ConnectionId = rec.ConnectionId });
            }
            // Each saved record uses its own session and is committed before the session is
            // disposed.
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                session.Insert(dbgInfo);
                session.Commit();
            }
        }

        string GetPluginName()
        {
            // GetType gives the concrete page class, so this names the plugin owning the
            // subclass's assembly, not SimplePage's.
            return PluginManager.Current.GetPluginByAssembly(this.GetType().Assembly).Name;
        }
    }
}
