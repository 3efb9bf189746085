/*
 * Static helpers shared by the web controls. They set up each page's client environment (scripts,
 * a hidden state field, CSS and the date-input frame), emit alert, close and redirect scripts, and
 * rewrite URLs and text templates. Host-specific behaviour is plugged in through delegates stored
 * in static fields. The Init methods keep only the first delegate they receive, and ToGlobal and
 * SaveToPersistenceMedium call their delegate directly, so the matching Init must run first.
 * Browser-dependent choices read BrowserContext.Current and the HTML5 switch in Config.GlobalVars,
 * which is why RegisterWebControlEnvironment registers the browser context before anything else.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using System.Text.RegularExpressions;

namespace FendaVan.WebControls2
{
	public static class AspUtil
	{
        /// <summary>
        /// Registers a client block that listens for 'DmoRemoved' messages and removes the opener
        /// grid row whose id the message carries. The fixed key means it is emitted once per page
        /// type.
        /// </summary>
        public static void RegisterDmoRemovedMessageReceiver(Page page)
        {
            string script = @"registerDoPostMessage('DmoRemoved',function(message){
UI.DFDataGrid.RemoveLastOpenerRow(message.id);
});";
            page.ClientScript.RegisterClientScriptBlock(page.GetType(), "DmoRemovedMessageReceiver", script, true);
        }
        
		/// <summary>
		/// Delegate behind ToGlobal, set by InitToGlobalFunc.
		/// </summary>
		private static Func<string, string> mToGlobalFunc;

        /// <summary>
        /// Keeps only the first delegate; later calls are ignored.
        /// </summary>
        public static void InitGetUIThemeIDFunc(Func<Nullable<Int64>> func)
        {
            if(mGetUIThemeFunc != null)
                return ;
            mGetUIThemeFunc = func;
        }

        private static Func<Nullable<Int64>> mGetUIThemeFunc;

        /// <summary>
        /// Returns null while no theme delegate is registered; otherwise returns whatever the
        /// delegate gives.
        /// </summary>
        public static Nullable<Int64> GetUIThemeID()
        {
            if(mGetUIThemeFunc == null)
            {
                return null;
            }
            return mGetUIThemeFunc();
        }

		public static void InitToGlobalFunc(Func<string,string> func)
		{
			if (mToGlobalFunc != null)
				return;
			mToGlobalFunc = func;
		}

		private static Func<object,uint> mSaveToPersistenceMediumFunc;

		/// <summary>
		/// As with the other Init methods, the first delegate wins.
		/// </summary>
		public static void InitSaveToPersistenceMediumFunc(Func<object,uint> func)
		{
			if(mSaveToPersistenceMediumFunc != null)
				return;
			mSaveToPersistenceMediumFunc = func;
		}

		/// <summary>
		/// InitSaveToPersistenceMediumFunc must have run first, because the stored delegate is
		/// invoked directly.
		/// </summary>
		public static uint SaveToPersistenceMedium(object obj)
		{
			return mSaveToPersistenceMediumFunc(obj);
		}

		/// <summary>
		/// Same precondition: InitToGlobalFunc must have been called.
		/// </summary>
		public static string ToGlobal(string url)
		{
			return mToGlobalFunc(url);
		}

		internal static bool IsIE()
		{
			return BrowserContext.Current.Browser == "IE";
		}

		/// <summary>
		/// IE gets hal_ie.js and every other browser gets hal_mozilla.js. DateInput.js is added for
		/// HTML5 or non-IE pages, while legacy IE pages get the DateInput.htc behaviour from
		/// RegisterDateInput instead.
		/// </summary>
		private static void RegisterHALScript(Page page)
		{
			Util.RegisterJavaScript(page,IsIE() ? "hal_ie.js" : "hal_mozilla.js");
			if(IsHtml5() || !IsIE())
				Util.RegisterJavaScript(page,"DateInput.js");
		}

		public static void Alert(Page page, string msg)
		{
			Alert(page, msg, false);
		}

		public static void Alert(Page page, string msg, bool disableResProcess)
		{
			RegisterAlertScript(page, "alert('{0}');\n", msg, disableResProcess);
		}

		/// <summary>
		/// Page.Items lasts only for the current request, so the flag set by MarkClose is per
		/// request, and any non-null value counts as marked.
		/// </summary>
		public static bool IsMarkedClose(Page page)
		{
			return page.Items["AspUtil_Close"] != null;
		}

		private static void MarkClose(Page page)
		{
			page.Items["AspUtil_Close"] = new object();//随便给一个非空值
		}


		public static void AlertAndClose(Page page, string msg)
		{
			AlertAndClose(page, msg, false);
		}

		public static void AlertAndClose(Page page, string msg, bool disableResProcess)
		{
			// Closes the surrounding tab through top.closeCurTab when the host frame defines it;
			// otherwise it closes the window itself.
			RegisterAlertScript(page, "alert('{0}');if(top.closeCurTab){top.closeCurTab();}else{window.close();}", msg, disableResProcess);
			MarkClose(page);
		}

		public static void Close(Page page)
		{
			// Unlike the alert variants, this is registered immediately rather than on
			// PreRenderComplete.
			RegisterStartupScript(page, "window.close();");
			MarkClose(page);
		}

		public static void AlertAndCloseParent(Page page, string msg)
		{
			AlertAndCloseParent(page, msg, false);
		}

		/// <summary>
		/// Does not call MarkClose, so IsMarkedClose stays false afterwards.
		/// </summary>
		public static void AlertAndCloseParent(Page page, string msg, bool disableResProcess)
		{
			RegisterAlertScript(page, "alert('{0}');\nself.parent.close();\n", msg, disableResProcess);
		}

		/// <summary>
		/// Escapes the message once, then defers registration to PreRenderComplete; the handler
		/// captures the finished script. Only the literal "{0}" is replaced, so other braces in the
		/// format, such as the if block in AlertAndClose, stay intact.
		/// </summary>
		private static void RegisterAlertScript(Page page, string scriptFormat, string msg, bool disableResProcess)
		{
			string script = scriptFormat.Replace("{0}", ConvertToJSAlertString(msg, disableResProcess));
			page.PreRenderComplete += delegate(object sender, EventArgs e)
			{
				var p = (Page)sender;
				RegisterStartupScript(p, script);
			};
		}

		private static void RegisterStartupScript(Page page, string script)
		{
			// A new GUID key on each call means scripts never collide, so every registered script
			// is emitted.
			page.ClientScript.RegisterStartupScript(page.GetType(), Guid.NewGuid().ToString(), script, true);
		}

		/// <summary>
		/// Writes the script straight into the response, turns off buffering and ends the response.
		/// Nothing after this call runs, and the page itself is not rendered.
		/// </summary>
		public static void AlertAndBack(string msg)
		{
			string script = string.Format(
@"<script>alert('{0}');history.go(-1);</script>",ConvertToJSAlertString(msg));
            HttpContext.Current.Response.Write(script);
            HttpContext.Current.Response.BufferOutput = false;
            HttpContext.Current.Response.End();
		}

		public static void Redirect(string url)
		{
			// Passing true ends the response after the redirect; the added uid parameter makes
			// each redirect URL differ.
			HttpContext.Current.Response.Redirect(AddTimeStampToUrl(url), true);
		}

		public static void Reload(IServerPage page)
		{
			ReloadAndAlert(page, null);
		}

		public static void ReloadAndAlert(IServerPage page, string msg)
		{
			page.ReloadAndAlert(msg);
		}

		public static void RedirectAndAlert(IServerPage page, string url, string msg)
		{
			page.RedirectAndAlert(url, msg);
		}

		/// <summary>
		/// Goes through UpdateUrlParam, so an existing uid value is replaced rather than a second
		/// uid being appended.
		/// </summary>
		public static string AddTimeStampToUrl(this string url)
		{
            return UpdateUrlParam(url, "uid", Environment.TickCount.ToString());
		}

		/// <summary>
		/// Appends without looking for an existing parameter and without encoding. For example,
		/// "a.aspx" becomes "a.aspx?k=v" and "a.aspx?x=1" becomes "a.aspx?x=1&amp;k=v".
		/// </summary>
		public static string AddParamToUrl(string url, string paramName, string value)
		{
			return url + (url.IndexOf("?") >= 0 ? "&" : "?") + paramName + "=" + value;
		}

		/// <summary>
		/// The value starts with '&amp;', so it only fits a URL that already has a query string.
		/// </summary>
		public static string TimeStampQueryParam
		{
            get
            {
                return "&uid=" + Environment.TickCount;
            }
		}

        public static string ConvertToJSAlertString(string message)
        {
            return ConvertToJSAlertString(message, false);
        }

		/// <summary>
		/// Unless disabled, resource placeholders are resolved by DataFormUtil.ProcessResString
		/// first, so escaping applies to the final text.
		/// </summary>
		public static string ConvertToJSAlertString(string message, bool disableResProcess)
		{
			if(!disableResProcess)
                message = DataFormUtil.ProcessResString(message);
            return ConvertToJSString(message);
		}

		/// <summary>
		/// Returns the input unchanged when it contains no backslash, quote, CR or LF. Backslashes
		/// are doubled first so the backslashes added by later replacements are not doubled again;
		/// for example, it's becomes it\'s and a line feed becomes \n.
		/// </summary>
		public static string ConvertToJSString(string s)
		{
			if (s.IndexOfAny(new char[] { '\\', '"', '\'', '\r', '\n'}) == -1)
				return s;

			StringBuilder sb = new StringBuilder(s);
			sb.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
			return sb.ToString();
		}

		public static void RegisterWebControlEnvironment(Page page)
		{
			// 对浏览器进行识别
			BrowserContext.RegisterContext(page);

			// 加入clientStates字段的支持
			page.ClientScript.RegisterHiddenField("__clientStates", page.Request.Form["__clientStates"] ?? "null");
			// On submit, the client state is serialized into __clientStates, which the hidden
			// field above re-emits from the posted form ("null" on a first request). The global
			// __posted flag lets the first submit through and cancels later ones.
			page.ClientScript.RegisterOnSubmitStatement(typeof(AspUtil), "submitonly",
					"document.getElementById('__clientStates').value=core.toJsonString(UI.clientStates.get());" +
					"if(typeof(__posted)=='undefined'){__posted=true;return true;}return false;");

			// 加入HAL
			RegisterHALScript(page);

            // jquery.js is registered ahead of the jQuery plugins further down.
            Util.RegisterJavaScript(page, "jquery.js");
			// 加入WebControls脚本支持
			Util.RegisterJavaScript(page, "core.js");
            //json2.js 用于代码 JSON.stringify(xx);$.parseJSON(xx);
            Util.RegisterJavaScript(page, "json2.js");
            Util.RegisterJavaScript(page, "WebControls.js");
            Util.RegisterJavaScript(page, IsHtml5() ? "DFContainer_h5.js" : "DFContainer.js");
            Util.RegisterJavaScript(page, IsHtml5() ? "DFDataGrid_h5.js" : "DFDataGrid.js");
			Util.RegisterJavaScript(page, "TableMoveFocusByArrowKey.js");
			Util.RegisterJavaScript(page, "ChoiceBoxPopup.js");
			Util.RegisterJavaScript(page, "Notifier.js");
            Util.RegisterJavaScript(page, IsHtml5() ? "ClientPageView_h5.js" : "ClientPageView.js");
			Util.RegisterJavaScript(page, "DFGrid.js");
            Util.RegisterJavaScript(page, "WebPart.js");
            Util.RegisterJavaScript(page, "jquery.ui.position.js");
            Util.RegisterJavaScript(page, "jquery.contextMenu.js");
            Util.RegisterJavaScript(page, "jquery.websocket.js");
            Util.RegisterJavaScript(page, "DropList_h5.js");

            if(BrowserContext.Current.IsTouchscreen)
            {
                RegisterTouchscreen(page); //涉及到脚本，所以需要在RegisterJavaScript之后
            }

            // With client CSS disabled the method stops here, skipping the JsLib scripts, all
            // stylesheets and the date-input iframe.
            if (BrowserContext.Current.DisableClientCss)
                return;

            // 加入JSLib支持
            JsLibContext.RegisterJsLibScripts(page);

            // 要添加在用户css之前的css
            StringBuilder sb = new StringBuilder();

            // A registered custom CSS URL overrides the built-in choice. Otherwise HTML5 pages get
            // WebControls_h5.css, and other pages get WebControls.css plus .htc behaviours for
            // drop lists and value labels.
            if (mGetCustomCssUrlFunc != null)
            {
                Util.AppendCssUrl(sb, mGetCustomCssUrlFunc());
            }
            else if (IsHtml5())
            {
                //html5 
                Util.AppendCss(sb, "WebControls_h5.css");
            }
            else
            {
                // 加入css支持
                Util.AppendCss(sb, "WebControls.css");

                Util.AppendCssClassWithHtc(sb, ".dropList", "DropList.htc");
                Util.AppendCssClassWithHtc(sb, ".dfValueLabel", "DFValueLabel.htc");
            }

            // The print stylesheet and the date-input support are added whichever branch ran.
            Util.AppendPrintCss(sb, "WebControls_Print.css");

            RegisterDateInput(sb);

            // This overload adds no script tags, so the block is the raw markup built in sb; the
            // fixed key makes it one block per page.
            page.ClientScript.RegisterClientScriptBlock(typeof(AspUtil), "$$WebControlsEnv$$", sb.ToString());
		}

        /// <summary>
        /// Set by RegisterCustomStyle; while null, the stylesheet is chosen automatically.
        /// </summary>
        private static Func<string> mGetCustomCssUrlFunc;

        /// <summary>
        /// 注册客户端样式
        /// </summary>
        /// <param name="getCustomCssUrlFunc">获取到的值:如果为null,表示客户端样式由系统自动选择,反之使用系统返回的值作为客户端样式</param>
        public static void RegisterCustomStyle(Func<string> getCustomCssUrlFunc)
        {
            // Passes the current field to PCheck.IsNull instead of silently keeping the first
            // delegate as the Init methods do.
            PCheck.IsNull(mGetCustomCssUrlFunc);
            mGetCustomCssUrlFunc = getCustomCssUrlFunc;
        }

        /// <summary>
        /// Non-HTML5 pages bind DateInput.htc to input.DateInput. Every page gets a hidden,
        /// absolutely positioned 200x220 iframe with id __dateInput that loads DateDialog.htm.
        /// </summary>
        private static void RegisterDateInput(StringBuilder sb)
		{
			if(!IsHtml5())
			{
				Util.AppendCssClassWithHtc(sb, "input.DateInput", "DateInput.htc");
			}
			sb.Append("<iframe FRAMEBORDER='0' id='__dateInput' SCROLLING='NO' style='position:absolute;display:none;z-index:1000;width:200px;height:220px' src='");
			sb.Append(Util.GetJavaScriptUrl("DateDialog.htm"));
			sb.AppendLine("'></iframe>");
		}

        /// <summary>
        /// Read lazily from the current request on first use. The setter guarantees a trailing '/',
        /// so "/app" becomes "/app/" and "/" stays "/".
        /// </summary>
        public static string ApplicationPath
        {
            get
            {
                if (mApplicationPath == null)
                {
                    ApplicationPath = HttpContext.Current.Request.ApplicationPath;
                }
                return mApplicationPath;
            }
            private set
            {
                mApplicationPath = value;
                if (mApplicationPath[mApplicationPath.Length - 1] != '/')
                {
                    mApplicationPath += "/";
                }
            }
        }

        /// <summary>
        /// Sets the path explicitly and registers ResetApplicationPath with ResetUtil, so after a
        /// reset the next read falls back to the request's path.
        /// </summary>
        public static void InitApplicationPath(string path)
        {
            ApplicationPath = path;
            ResetUtil.Add(ResetApplicationPath);
        }

        private static void ResetApplicationPath()
        {
            mApplicationPath = null;
        }

        private static string mApplicationPath;

        private static Regex mParamRegex;

        /// <summary>
        /// Matches "?name=" or "&amp;name=" case-insensitively; without a match, the parameter is
        /// appended after '?' or '&amp;'. With a match, the old value up to the next '&amp;' is
        /// replaced. Example: "a.aspx?x=1&amp;uid=5&amp;y=2" with uid=9 matches at 10, so pos =
        /// 10+1+3+1 = 15 and end = 16, giving "a.aspx?x=1&amp;uid=9&amp;y=2".
        /// </summary>
        public static string UpdateUrlParam(string url, string paramName, string paramValue)
        {
            string pattern = "[?&]" + paramName + "=";
            Match m = Regex.Match(url, pattern, RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                bool hasParam = !(url.IndexOf('?') == -1);
                string joint = hasParam ? "&" : "?";
                return url + joint + paramName + "=" + paramValue;
            }

            //存在原始的参数
            int pos = m.Index + 1 + paramName.Length + 1;
            int end = url.IndexOf('&', pos);
            if (end == -1)
            {
                end = url.Length;
            }
            return url.Remove(pos, end - pos).Insert(pos, paramValue);
        }

        /// <summary>
        /// Removes the first occurrence of the parameter together with one separator; a URL without
        /// the parameter comes back unchanged.
        /// </summary>
        public static string RemoveUrlParam(string url, string paramName)
        {
            string pattern = "[?&]" + paramName + @"\b";    //用单词完全匹配来避免匹配到一个参数的后部
            Match m = Regex.Match(url, pattern, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                return url;
            }

            //存在该参数
            int start = m.Index;
            // For a middle parameter, the part from its leading '&' up to the next '&' is removed;
            // for example, "p?a=1&id=3&b=2" becomes "p?a=1&b=2".
            int end = url.IndexOf('&', start + 1);
            if (end != -1)
            {
                //该参数后面还有其它参数，
                if (url[start] == '?')
                {
                    start++;
                    end++;
                }
            }
            else
            {
                // For the last parameter, everything from its separator to the end is removed:
                // "p.aspx?k=4&id=3" becomes "p.aspx?k=4", and "p?id=3" becomes "p".
                end = url.Length;
            }

            return url.Remove(start, end - start);
        }

        public static bool IsExternalUrl(string url)
        {
            return url.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase)
                    || url.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Null, empty and absolute http(s) URLs come back unchanged, relative paths get "~/"
        /// prefixed, and "~" paths pass through. Rooted paths have ApplicationPath stripped; with
        /// "/app/", "/app/x.aspx" becomes "~/x.aspx".
        /// </summary>
        public static string UrlNormalize(string url)
        {
            //重定向的URL不处理
            if (string.IsNullOrEmpty(url) || IsExternalUrl(url))
            {
                return url;
            }

            if (url.Length == 0 || (url[0] != '~' && url[0] != '/'))
            {
                return "~/" + url;
            }
            else if (url[0] == '~')
            {
                return url;
            }

            //以'/'开始
            if (!url.StartsWith(ApplicationPath))
            {
                var res = HttpContext.Current.Response;
                res.Write("<pre>");
                res.Write("Bad url, not under current virtual root: " + url);
                res.Write("</pre>");
            }
            string s = url.Remove(0, ApplicationPath.Length);
            return "~/" + s;
        }

		/// <summary>
		/// Waits for the table's PreRender so that its ClientID is final when the script is built;
		/// the script finds the element through document.all.
		/// </summary>
		public static void RegisTableMoveFocusByArrowKey(Page page, Control table)
		{
			table.PreRender += delegate(object sender, EventArgs e)
			{
				Control c = sender as Control;
				AspUtil.RegisterStartupScript(page, string.Format("SetTableMoveFocusByArrowKey(document.all.{0});", c.ClientID));
			};
		}

        /// <summary>
        /// Null stays null. Otherwise the text is HTML-encoded and wrapped in a pre element that
        /// keeps line breaks and wraps long words.
        /// </summary>
        public static string FormatPlainTextAsHtml(string s)
        {
            if (s == null)
                return null;
            return "<pre style='word-wrap:break-word;'>" + System.Web.HttpUtility.HtmlEncode(s) + "</pre>";
        }

        /// <summary>
        /// Matches $name, ${name}, $obj.prop or ${obj.prop}. Group 1 holds the name with at most
        /// one dotted part. The regex is built on first use.
        /// </summary>
        private static Regex ParamRegex
        {
            get
            {
                if (mParamRegex == null)
                    mParamRegex = new Regex(@"\${?([\w]+(\.[\w]+)?)}?");
                return mParamRegex;
            }
        }

        /// <summary>
        /// A dotted name such as ${order.No} calls getValueFunc("order") and evaluates property No
        /// on the result through DataBinder.Eval. A plain name uses getValueFunc(name).ToString().
        /// </summary>
        public static string ReplaceTemplateParameters(string template, Func<string, object> getValueFunc)
        {
            return ParamRegex.Replace(template,
                delegate(Match m)
                {
                    string expr = m.Groups[1].Value;
                    string[] parts = expr.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                        return DataBinder.Eval(getValueFunc(parts[0]), parts[1], "{0}");
                    else
                        return getValueFunc(expr).ToString();
                });
        }

		/// <summary>
		/// An absent HTML5 flag means false. When HTML5 is required but the browser lacks support,
		/// this throws, so any page setup that asks stops on such browsers.
		/// </summary>
		public static bool IsHtml5()
		{
			bool html5 = Config.GlobalVars.ContainsKey("HTML5") && (bool)Config.GlobalVars["HTML5"];
			if(html5 && !BrowserContext.Current.SupportHtml5)
			{
				throw new Exception(string.Format(@"当前系统需要浏览器支持html5才能访问,请升级到IE8或以后的版本;[{0}:{1}]", BrowserContext.Current.Browser, BrowserContext.Current.BrowserVersion));
			}
			return html5;
		}

        /// <summary>
        /// An absent flag means false.
        /// </summary>
        public static bool NotIECompatible()
        {
            return Config.GlobalVars.ContainsKey("NotIECompatible") && (bool)Config.GlobalVars["NotIECompatible"];
        }

		/// <summary>
		/// Acts only for IE 10 and later: HTML5 pages get an ie=9 compatibility meta tag unless
		/// NotIECompatible is on, and other pages get ie=5.
		/// </summary>
		public static void AddIECompatible(Control parent)
		{
            if(BrowserContext.Current.AfterIE10)
            {
                //if Standards-based IE 10 and later
                if(IsHtml5())
                {
                    //html 5
                    if(!NotIECompatible())
                    {
                        parent.EAddLiteral("<meta http-equiv=\"x-ua-compatible\" content=\"ie=9\" />");
                    }
                }
                else
                {
                    parent.EAddLiteral("<meta http-equiv=\"x-ua-compatible\" content=\"ie=5\" />");
                }
            }
		}

		/// <summary>
		/// Outside HTML5 mode nothing is added.
		/// </summary>
		public static void AddDocType(Control parent)
		{
			if(IsHtml5())
			{
				parent.EAddLiteral("<!DOCTYPE HTML>\r\n");
			}
			//暂不支持xhtml
		}

		/// <summary>
		/// Posts 'returnValue1' to the parent, or else closes the window. The fixed key "init"
		/// registers it at most once per page type.
		/// </summary>
		internal static void CloseOrReturnValue(Page page)
		{
			string script = @"if(parent){parent.postMessage('returnValue1','*');}else{window.close();}";
			page.ClientScript.RegisterStartupScript(page.GetType(), "init", script, true);
		}

        /// <summary>
        /// websocket工具方法,由于目前仅支持ie10和chrome,因此调用这那负责检查当前onpen bind兼容性
        /// </summary>
        /// <param name="page"></param>
        /// <param name="url">web socket指向的url地址</param>
        /// <param name="message">向连接的过程中发送的消息内容,通过Response.Flush可以实现服务器主动推送</param>
        /// <param name="callbackScript">回调脚本,推送完消息之后并且关闭了websocket之后调用的脚本</param>
        /// <param name="doErrorScript">捕获到错误之后执行的脚本</param>
        public static void SendWebsocketMessage(Page page, string url, string message, string callbackScript = "", string doErrorScript = "console.log(e);")
        {
            //这在模版不要修改,核实服务端的handle的模版
            string template = @"$(function(){
try{
  var ws = new WebSocket('{URL}');
  ws.onopen = function(){
    ws.send('{Message}');
    {CallbackScript}
    ws.close();
  };
}
catch(e){
  {DoErrorScript}
}
});";
            // Only the message is escaped; the URL, callback and error script go into the template
            // as given. The script runs on jQuery document ready, sends once when the socket
            // opens, runs the callback and then closes.
            string script=template
                .Replace("{URL}",url)
                .Replace("{Message}",ConvertToJSString(message))
                .Replace("{CallbackScript}",callbackScript)
                .Replace("{DoErrorScript}",doErrorScript);

            // A new GUID key per call gives each message its own block.
            page.ClientScript.RegisterClientScriptBlock(typeof (AspUtil),Guid.NewGuid().ToString() , script, true);

        }

        /// <summary>
        /// Flags the current browser context as mobile with client script disabled, then adds
        /// Mobile.css.
        /// </summary>
        public static void RegisterMobileEnvironment(Page page)
        {
            BrowserContext.Current.IsMobile = true;
            BrowserContext.Current.DisableClientScript = true;
            Util.RegisterCss(page, "Mobile.css");
        }
        /// <summary>
        /// The number pad is registered without script tags because the string supplies its own
        /// style, div and script elements. The fixed key emits it once per page.
        /// </summary>
        private static void RegisterTouchscreen(Page page)
        {
            Util.RegisterJavaScript(page, "Touchscreen.js");
            page.ClientScript.RegisterStartupScript(typeof(AspUtil), "TouchscreenNumerPad", touchscreenumerPad);
        }

        /// <summary>
        /// Four rows of 50px buttons for digits, the decimal point, and the Backspace, Enter, Del
        /// and Clear keys passed to VKeyboard.VKey. The trailing script binds the div as the
        /// keyboard's container.
        /// </summary>
        private static readonly string touchscreenumerPad = @"
	<style type=""text/css"">
*
{
	line-height: 2em;
}
		.touchbutton
		{
			width: 50px;
			height: 50px;
		}
	</style>
<div id=""VKeyboard.VKeyboardDiv"" style=""display: none;position: absolute;"">
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('7');"">
			7</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('8');"">
			8</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('9');"">
			9</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.Close();"">
			关闭</button>
		<br />
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('4');"">
			4</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('5');"">
			5</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('6');"">
			6</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('Backspace');"">
			退格</button>
		<br />
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('1');"">
			1</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('2');"">
			2</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('3');"">
			3</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('Enter');"">
			回车</button>
		<br />
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('0');"">
			0</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('.');"">
			.</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('Del');"">
			删除</button>
		<button type='button' class=""touchbutton"" onclick=""VKeyboard.VKey('Clear');"">
			清空</button>
	</div>
	<script language=""javascript"">
		VKeyboard.Current.SetTarget(null, $ID(""VKeyboard.VKeyboardDiv""));
	</script>";
    }
}
