/*
 * Maps ASP.NET page requests to handlers. GetHandler first checks global lockdown and init state,
 * then builds a regex once from the application path. It asks getHandler for a cached handler
 * factory for the URL. getHandler tries, in order, a custom resolver, a fixed table of stock
 * handlers keyed by the last path segment, and then a page type found by name in the plugin
 * assemblies. Page types found there are reached through an overlay map and a license check. When
 * none of these gives a factory, the request falls back to the base PageHandlerFactory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Forks.Utils;
using Forks.Utils.Caching;
using Forks.Utils.Collections;
using FendaVan.Web.Pages;
using FendaVan.WebControls2;
using FendaVan.WebControls2.ChoiceBoxes;
using FendaVan.WebControls2.WebParts;
using FendaVan.WebPluginFramework.License;

namespace FendaVan.WebPluginFramework.Pages
{
    public sealed class WpfPageFactory : PageHandlerFactory
    {
        public override IHttpHandler GetHandler(HttpContext context, string requestType,
            string url, string pathTranslated)
        {
            // Lockdown is checked before initialization, so the lockdown page is served even when
            // the framework is not yet inited.
            if (Wpf.LockDown != null)
            {
                return new LockDownInfoPage();
            }
            if (!Wpf.Inited) return base.GetHandler(context, requestType, url, pathTranslated);

            InitUrlRegex(context);
            var f = getHandler(url);
            // The systemdown global var is compared with Equals against boxed true, so any value
            // other than a boolean true keeps the plugin handlers active.
            if (f == null || Equals(Config.GlobalVars.Get("systemdown", (object)false), true))
                return base.GetHandler(context, requestType, url, pathTranslated);
            try
            {
                return f();
            }
            catch (Exception ex)
            {
                // The factory runs here, not in getHandler, so constructor failures are wrapped
                // with the requested URL for diagnosis.
                throw new HttpException("WPF处理下列请求时失败: " + url, ex);
            }
        }

        private static void InitUrlRegex(HttpContext context)
        {
            // Only the first request's context decides the application path baked into the regex.
            // For example, ApplicationPath "/app" gives the pattern "/app/(.+?)\.aspx".
            mClassRegex = LazyInitializer.EnsureInitialized(ref mClassRegex, () =>
            {
                var path = context.Request.ApplicationPath;
                if (!path.EndsWith("/")) path += "/";
                return new Regex(path + "(.+?)\\.aspx", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            });
        }

        internal static Func<IHttpHandler> getHandler(string url)
        {
            var cacheKey = "WPFPage_" + url;
            // The resolved factory, not a handler instance, is cached per URL. Each request still
            // gets its handler by invoking the factory.
            return CacheManager.GetOrSet(cacheKey, _ =>
            {
                Func<IHttpHandler> f;
                if (CustomUrlResolver != null && (f = CustomUrlResolver(url)) != null)
                    return f;
                // For example, "/app/Sub/Page.aspx" gives group 1 "Sub/Page". The stock lookup
                // then tries "Page", and the server-page lookup tries "Sub.Page".
                var match = mClassRegex.Match(url);
                if (!match.Success) return null;
                var name = match.Groups[1].Value;
                return ResolveStockHandler(name) ?? ResolveServerPage(url, name);
            });
        }

        public static void RegisterPageOverlay(string fullTypeName, string overlayFullTypeName)
        {
            // Names with the "Quasalia." prefix are stored under the "QUASALIA." spelling, because
            // ResolveServerPage builds its lookup keys that way.
            if (fullTypeName.StartsWith("Quasalia.")) fullTypeName = "QUASALIA." + fullTypeName.Substring("Quasalia.".Length);
            // Dictionary.Add throws if the same page is overlaid twice.
            mPageOverlayDic.Add(fullTypeName, overlayFullTypeName);
        }

        private static Func<IHttpHandler> ResolveServerPage(string url, string name)
        {
            name = name.Replace('/', '.');
            var fullTypeName = "FendaVan.Web.Pages." + name;
            var quasaliaPageName = "QUASALIA.Web.Pages." + name;
            // The FendaVan name is checked first; the QUASALIA name is remapped only when the
            // FendaVan name has no overlay.
            if (mPageOverlayDic.ContainsKey(fullTypeName))
                fullTypeName = mPageOverlayDic[fullTypeName];
            else if (mPageOverlayDic.ContainsKey(quasaliaPageName))
                quasaliaPageName = mPageOverlayDic[quasaliaPageName];

            var type = GetPageType(fullTypeName) ?? GetPageType(quasaliaPageName);
            if (type == null) return null;
            // Licensing is checked only after a page type exists. A refused URL gets the
            // LicenseExpire handler instead of the page.
            if (!LicenseMan.RequestUrl(AspUtil.UrlNormalize(url)))
                return NewSinglton<LicenseExpire>;
            // New<T> is closed over the runtime type by reflection, so the cached delegate later
            // builds the page without further reflection.
            var m = typeof(WpfPageFactory).GetMethod("New", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            var generic = m.MakeGenericMethod(type);
            return (Func<IHttpHandler>)Delegate.CreateDelegate(typeof(Func<IHttpHandler>), generic);
        }

        private static IHttpHandler NewSinglton<T>() where T : IHttpHandler, new()
        {
            // This returns whatever Object<T>.Instance holds rather than building a new object,
            // unlike New<T>.
            return Object<T>.Instance;
        }

        private static IHttpHandler New<T>() where T : IHttpHandler, new()
        {
            return new T();
        }

        private static IDictionary<string, Func<IHttpHandler>> CreateStockHandler()
        {
            var dic = new Dictionary<string, Func<IHttpHandler>>()
            {
                {"ChoiceBoxDataSource", NewSinglton<ChoiceBoxDataSource>},
                {"NamedValueDataSource", NewSinglton<NamedValueDataSource>},
                {"TSWebResource", NewSinglton<TSWebResource>},
                {"MemoInputDataSource", NewSinglton<MemoInputDataSource>},
                {"EntityIDService", NewSinglton<EntityIDService>},
                {"BillReportPreferReportSelector", New<BillReportPreferReportSelector>},
                {"WebPartConfigHandler", NewSinglton<WebPartConfigHandler>},
                {"PageIDRevoker", NewSinglton<PageIDRevoker>},
                {"InputBoxDialog", NewSinglton<InputBoxDialog>},
                {"DropListOnSelect", NewSinglton<DropListOnSelectHandler>},
                {"DFEntityKeyLabelPopup", () => new DFEntityKeyLabelPopupPage()},
                {"ExportDownload", NewSinglton<FendaVan.Web.Pages.ExportDownload>},
                {"MessagingHandler", NewSinglton<WebPluginFramework.Messaging.MessagingHandler>},
                {"Rest", NewSinglton<RestHandler>},
            };
            return dic;
        }

        private static Func<IHttpHandler> ResolveStockHandler(string name)
        {
            // Only the segment after the last '/' is used, so a stock handler name matches under
            // any folder.
            var index = name.LastIndexOf('/');
            if (index != -1) name = name.Substring(index + 1);
            return mStockHandlers.Get(name, (Func<IHttpHandler>)null);
        }

        private static IEnumerable<string> WPFServerPageAssemblies
        {
            get
            {
                // The assembly list is computed once and reused for every later type lookup.
                return LazyInitializer.EnsureInitialized(ref mWPFServerPageAssemblies, GetWebAssemblies);
            }
        }

        private static IEnumerable<string> GetWebAssemblies()
        {
            return PluginManager.Current.GetAssemblyFilesByType(Plugins.AssemblyFileTypes.WPFServerPageClass)
                    .Select(Path.GetFileNameWithoutExtension).ToArray();
        }

        private static Type GetPageType(string typeName)
        {
            // Each assembly is tried in turn with ignoreCase set, and the first type found wins.
            // Null means no assembly defines it.
            return WPFServerPageAssemblies
                    .Select(x => Type.GetType(typeName + ',' + x, false, true))
                    .FirstOrDefault(x => x != null);
        }

        public const string ExportDownload = "ExportDownload.aspx";
        internal static Regex mClassRegex;

        private static Dictionary<string, string> mPageOverlayDic = new Dictionary<string, string>();
        /// <summary>
        /// When set, this is consulted before the URL regex and can claim any URL by returning a
        /// non-null factory.
        /// </summary>
        internal static Func<string, Func<IHttpHandler>> CustomUrlResolver;
        readonly static IDictionary<string, Func<IHttpHandler>> mStockHandlers = CreateStockHandler();
        static IEnumerable<string> mWPFServerPageAssemblies;
    }
}
