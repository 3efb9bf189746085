/*
 * A button that navigates through a hidden link rendered just after it. Its fixed client-click
 * script clicks its next sibling, the hidden anchor, and returns false so the button's own click
 * handling stops. The anchor targets RedirectUrl, or the current raw URL when that is empty, after
 * AspUtil.AddTimeStampToUrl. It either links in the same window or calls
 * OpenUrlInTopTabOrFullScreen.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;

namespace FendaVan.WebControls2 {
    /// <summary>
    /// 刷新按钮
    /// </summary>
    /// <remarks>点击时Submit后重定向到指定的URL。</remarks>
    [ DefaultProperty( "RedirectUrl" ) ]
    public class RedirectTSButton:TSButton {
        #region Constructors

        /// <summary>
        /// 使用默认值初始化类<see cref="RedirectTSButton"/>的新实例
        /// </summary>
        public RedirectTSButton():this("") {
        }

        /// <summary>
        /// 使用指定的按钮文本初始化类<see cref="RedirectTSButton"/>的新实例.
        /// </summary>
        /// <param name="text">按钮文本.</param>
        public RedirectTSButton(string text):this(text,""){
        }

        /// <summary>
        /// 使用指定的按钮文本和目标Url初始化类<see cref="RedirectTSButton"/>的新实例.
        /// </summary>
        /// <param name="text">按钮文本.</param>
        /// <param name="url">目标Url.</param>
        public RedirectTSButton(string text,string url):this(text,url,false){
        }

        /// <summary>
        /// 使用指定的按钮文本和目标Url和是否使用新窗口打开初始化类<see cref="RedirectTSButton"/>的新实例.
        /// </summary>
        /// <param name="text">按钮文本.</param>
        /// <param name="url">目标Url.</param>
        /// <param name="newWindow">是否使用新窗口.</param>
        public RedirectTSButton( string text, string url,bool newWindow )
            : base( text ) {
            // An empty url is allowed; Render falls back to the current request's address.
            mRedirectUrl = url;
            mNewWindow = newWindow;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 客户端点击事件脚本.
        /// </summary>
        public override string OnClientClick {
            // This works only because Render writes the anchor right after the button, so
            // nextSibling is that anchor.
            get { return "this.nextSibling.click();return false;"; }
        }

        /// <summary>
        /// 重定向的Url.
        /// </summary>
        public string RedirectUrl {
            get { return mRedirectUrl; }
            set { mRedirectUrl = value; }
        }
        #endregion

        /// <summary>
        /// 是否使用SubmitBehavior属性
        /// </summary>
        public override bool UseSubmitBehavior {
            get {
                // Always false, whatever is assigned.
                return false;
            }
        }

        readonly bool mNewWindow;
        string mRedirectUrl;

        protected override void Render( HtmlTextWriter writer ) {
            base.Render( writer );

            // With no RedirectUrl the button leads back to the current page's raw URL.
            string url = !string.IsNullOrEmpty( RedirectUrl ) ? RedirectUrl : Page.Request.RawUrl;
            url = AspUtil.AddTimeStampToUrl( url );
            if( !mNewWindow) {
                // Same-window case: the URL goes into href, attribute-encoded.
                writer.Write( string.Format( "<a style='display:none' href=\"{0}\">"
                , HttpUtility.HtmlAttributeEncode( url ) ) );
            } else {
                // The URL is first escaped as a JavaScript string, then attribute-encoded, because
                // it sits in a script string inside a double-quoted attribute, and the browser
                // decodes the attribute before running the script.
                writer.Write( string.Format( "<a style='display:none' onclick=\"OpenUrlInTopTabOrFullScreen('{0}');return false;\" href='#'>"
                , HttpUtility.HtmlAttributeEncode( HttpUtility.JavaScriptStringEncode( url ) ) ) );
            }
            // The anchor has no content and is hidden, so it is reached only through the button's
            // click script.
            writer.Write( "</a>" );
        }
    }
}
