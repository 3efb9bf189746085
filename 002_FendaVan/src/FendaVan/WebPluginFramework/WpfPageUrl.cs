using System;
using System.Text.RegularExpressions;
using System.Threading;
using FendaVan.WebControls2;
using Forks.Utils;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// Turns "~/x", "~Name/x" or "/x" into a path under the main system root. The subsystem is
    /// taken from the URL, or from the current one. MainSystem targets sit directly under the root,
    /// and other subsystems sit under "O/&lt;subsystem&gt;/". External URLs pass through unchanged.
    /// </summary>
    public static class WpfPageUrl
    {
        /// <summary>
        /// Matches a leading "~", word characters and "/", as in "~Sales/list.aspx"; "~/" alone
        /// does not match.
        /// </summary>
        private static readonly Regex IncludeHeadPluginNameRegex = new Regex(@"^(~\w+\/)", RegexOptions.Compiled);
        /// <summary>
        /// Accepts "~/", "~Name/" or a leading "/"; anything else is not treated as a framework
        /// URL.
        /// </summary>
        private static readonly Regex AvailableRegex = new Regex(@"^(~\w*\/)|^\/", RegexOptions.Compiled);
        private static string mMainSystemRootUrl;

        internal static string MainSystemRootUrl
        {
            get
            {
                if (Wpf.SubSystem == "MainSystem")
                    return AspUtil.ApplicationPath;
                // Computed from the parameter on first use and then cached, so later parameter
                // changes are not seen.
                return LazyInitializer.EnsureInitialized(ref mMainSystemRootUrl,
                                                         () =>
                                                             {
                                                                 string key = Wpf.Parameters.AsString(
                                                                     "System.MainSystemRootUrl");
                                                                 return key.Substring(StringUtil.NIndexOf(key, '/', 3));
                                                             });
            }
        }

        public static string UrlNormalize(string url)
        {
            // Unlike ToGlobal, an unsupported form is returned as is instead of throwing.
            if (!AvailableRegex.IsMatch(url))
            {
                return url;
            }
            return ToGlobal(url);
        }

        public static string ToGlobal(string url)
        {
            if (AspUtil.IsExternalUrl(url)) return url;
            if (!AvailableRegex.IsMatch(url))
            {
                throw new WpfException("'{0}'没有用'/'或者'~/'开头或者'~头模块名/'开头", url);
            }
            // Example: "~Sales/list.aspx" gives subsystem "Sales" and key "list.aspx";
            // "/list.aspx" has '/' at index 0, so key is "list.aspx" with the current subsystem.
            string subSystem = IncludeHeadPluginName(url) ? url.Substring(1, url.IndexOf('/') - 1) : Wpf.SubSystem;
            string key = url.Substring(url.IndexOf('/') + 1);

            if (subSystem == "MainSystem")
            {
                if (String.IsNullOrEmpty(key))
                {
                    return MainSystemRootUrl;
                }
                return UrlPath.Combine(MainSystemRootUrl, key);
            }
            // Example: subsystem "Sales", key "list.aspx" becomes root combined with
            // "O/Sales/list.aspx".
            return UrlPath.Combine(MainSystemRootUrl, "O/" + subSystem + "/" + key);
        }

        public static bool IncludeHeadPluginName(string url)
        {
            return IncludeHeadPluginNameRegex.IsMatch(url);
        }
    }
}
