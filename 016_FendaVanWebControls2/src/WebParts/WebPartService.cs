/*
 * Static entry point holding the single IWebPartService that loads and saves web part layouts.
 * Init must run once before any LoadConfig or SaveConfig call, and a second Init fails its check.
 * Init also registers Reset with ResetUtil; Reset clears the service so a later Init can succeed.
 */
using Forks.Utils;

namespace FendaVan.WebControls2.WebParts
{
    public static class WebPartService
    {
        static IWebPartService mService;

        public static void Init(IWebPartService service)
        {
            // Fails if a service is already set, which catches a duplicate Init.
            PCheck.IsNull(mService, "WebPartService已经初始化了");
            mService = service;
            ResetUtil.Add(Reset);
        }

        public static string LoadConfig(string url)
        {
            return Service.LoadConfig(url);
        }

        public static void SaveConfig(string url, string config)
        {
            Service.SaveConfig(url, config);
        }

        internal static IWebPartService Service
        {
            get
            {
                // A call made before Init fails here with a message instead of a null reference.
                PCheck.IsNotNull(mService, "WebPartService还没有初始化");
                return mService;
            }
        }
        /// <summary>
        /// 由框架代码调用，上层调用无效
        /// </summary>
        private static void Reset()
        {
            // Clearing the field lets Init succeed again.
            mService = null;
        }
    }
}
