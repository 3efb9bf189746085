/*
 * Works out which browser sent the request once per HTTP request and caches the result in
 * HttpContext.Items. When the platform names some other browser but the user agent matches the IE
 * 11 Trident pattern, it reports IE 11 instead. Version checks such as AfterIE10 and SupportHtml5
 * read the cached Browser and BrowserVersion. Settable flags and system URLs are kept on the same
 * instance, and RegisterContext writes them into the page as a client-side browserContext object.
 * After Init, Current returns one static instance instead of the per-request one, until the reset
 * callback clears it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Collections.Generic;
using Forks.Utils;
using System.Text;
namespace FendaVan.WebControls2
{
    public sealed class BrowserContext
    {
        static private BrowserContext mContext = null;
        /// <summary>
        /// 检查是否是IE11
        /// </summary>
        /// <returns></returns>
        private static Boolean BrwoserIsIE11()
        {
            String UA = HttpContext.Current.Request.UserAgent;
            // A request without a User-Agent header gives null, which counts as not IE 11.
            if (UA == null) return false;
            // Matches a user agent such as Mozilla/5.0 (Windows NT 6.1; Trident/7.0; rv:11.0) like
            // Gecko. All four tests must pass, and the two ordinal IndexOf checks need their token
            // after position 0.
            if (UA.StartsWith("Mozilla/5.0")
                && UA.EndsWith(") like Gecko")
                && UA.IndexOf("Trident/7.0", StringComparison.Ordinal) > 0
                && UA.IndexOf("rv:11.", StringComparison.Ordinal) > 0
                )
            {
                return true;
            }

            return false;
        }

        static public BrowserContext Current
        {
            get
            {
                // Once Init has stored a shared instance, per-request detection is skipped.
                if (mContext != null) return mContext;

                IDictionary items = HttpContext.Current.Items;


                // The first call in a request builds and stores the context. Later calls in the
                // same request get that same object back, so flags set on it, such as
                // IsTouchscreen, hold for the rest of the request.
                if (!items.Contains("BrowserContext"))
                {
                    BrowserContext context = new BrowserContext();
                    System.Web.HttpBrowserCapabilities browser = HttpContext.Current.Request.Browser;
                    context.Browser = browser.Browser;
                    // MajorVersion is the integer part of the version, e.g. 11 for a reported
                    // 11.0.
                    context.BrowserVersion = browser.MajorVersion;

                    /* 针对浏览器上的特殊处理 */
                    if (context.Browser != "IE")
                    {
                        /* 有时候发现IE11恰好是背成来自一个外国的非IE内核浏览器，所以要特别处理。 */
                        if (BrwoserIsIE11())
                        {
                            context.Browser = "IE";
                            context.BrowserVersion = 11;
                        }
                    }
                    items.Add("BrowserContext", context);
                }
                return items["BrowserContext"] as BrowserContext;
            }
        }
        static internal void Init()
        {
            PCheck.IsNull(mContext);
            mContext = new BrowserContext();
            // The registered callback sets mContext back to null, so once it is invoked Current
            // returns to per-request detection.
            ResetUtil.Add(() =>
            {
                mContext = null;
            });
        }

        public string Browser { get; private set; }
        public int BrowserVersion { get; private set; }

        public BrowserContext()
        {

        }

        public bool AfterIE10
        {
            get
            {
                // True only for IE 10 and later. IE 9 gives false, IE 11 gives true and any non-IE
                // browser gives false.
                return this.Browser == "IE" && !(this.BrowserVersion < 10);
            }
        }

        public bool AfterIE11
        {
            get
            {
                return this.Browser == "IE" && !(this.BrowserVersion < 11);
            }
        }

        /// <summary>
        /// Any browser other than the three named ones counts as supporting HTML5. For example, IE
        /// 7 gives false and an unlisted browser gives true.
        /// </summary>
        public bool SupportHtml5
        {
            get
            {
                if (this.Browser == "IE") return this.BrowserVersion >= 8;
                if (this.Browser == "Firefox") return this.BrowserVersion >= 3;
                if (this.Browser == "Chrome") return this.BrowserVersion >= 20;
                return true;
            }
        }

        private bool mIsTouchscreen;
        private bool mIsMobile;

        public bool IsTouchscreen
        {
            get
            {
                return mIsTouchscreen;
            }

            set
            {
                mIsTouchscreen = value;
            }
        }

        public bool IsMobile
        {
            get
            {
                return mIsMobile;
            }

            set
            {
                mIsMobile = value;
            }
        }
        bool mDisableClientScript;
        public bool DisableClientScript
        {
            get
            {
                return this.mDisableClientScript;
            }

            set
            {
                this.mDisableClientScript = value;
            }
        }
        bool mDisableClientCss;

        public bool DisableClientCss
        {
            get
            {
                return this.mDisableClientCss;
            }

            set
            {
                this.mDisableClientCss = value;
            }
        }

        string mSubSystem;
        string mMainSystemRootUrl;
        public string SubSystem
        {
            get
            {
                return this.mSubSystem;
            }

            set
            {
                this.mSubSystem = value;
            }
        }

        public string MainSystemRootUrl
        {
            get
            {
                return this.mMainSystemRootUrl;
            }

            set
            {
                this.mMainSystemRootUrl = value;
            }
        }

        /// <summary>
        /// Emits a script assignment such as
        /// browserContext={IsTouchscreen:false,SubSystem:'',MainSystemRootUrl:'',Browser:'IE',BrowserVersion:11};
        /// null strings format as empty. The fixed type and key stop a second registration on the
        /// same page from adding the block again.
        /// </summary>
        static public void RegisterContext(System.Web.UI.Page page)
        {
            StringBuilder build = new StringBuilder("browserContext={");
            build.AppendFormat("IsTouchscreen:{0},", Current.IsTouchscreen.ToString().ToLower());
            build.AppendFormat("SubSystem:'{0}',", Current.SubSystem);
            build.AppendFormat("MainSystemRootUrl:'{0}',", Current.MainSystemRootUrl);
            build.AppendFormat("Browser:'{0}',", Current.Browser);
            // The doubled brace in the format string writes one literal closing brace before the
            // semicolon.
            build.AppendFormat("BrowserVersion:{0}}};", Current.BrowserVersion);
            // The final true makes ASP.NET wrap the text in script tags.
            page.ClientScript.RegisterClientScriptBlock(typeof(BrowserContext), "BrowserContext", build.ToString(), true);
        }
    }
}
