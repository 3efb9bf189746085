/*
 * Adds a menu entry to the signed-in user's favorites. It reads the menu id, url and title from
 * the request and turns the id into a hyper path through the root menu. The resulting
 * FavoriteMenuStruct is sent to a remote business-logic method under the key "favoriteMenuStruct".
 */
using System.Web;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.CommonStructs;
using Forks.EnterpriseServices;
using Forks.Utils;
using FendaVan.WebPluginFramework.License;

namespace FendaVan.Web.Pages
{
    sealed class AddFavoriteMenu : IHttpHandler
    {
        Logger log = new Logger("AddFavoriteMenu");
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            try
            {
                // Turns off response caching so that a repeated add request reaches the server
                // each time.
                context.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
                // The cast expects a WpfUser principal. Any other principal type throws here, and
                // the exception ends up in the catch below.
                WpfUser u = (WpfUser)context.User;
                string hyperID = UrlMapper.RootMenu.HyperIDToHyperPath(context.Request["id"]);
                string url = context.Request["url"];
                string title = context.Request["title"];
                FavoriteMenuStruct fms = new FavoriteMenuStruct
                {
                    Name = title,
                    Path = hyperID,
                    Url = url,
                    UserID = u.ID
                };

                DomainSpace param = new DomainSpace();
                param["favoriteMenuStruct"] = fms;

                RemoteBL.Call("/MainSystem/Main/FavoriteMenus/AddFavoriteMenuMethod", param);

                log.Debug("Add " + hyperID + " for user: " + u.Name);
            }
            catch (System.Exception ex)
            {
                // Exceptions are only logged and not rethrown, so the handler ends normally and
                // writes no error response.
                log.Error(ex.ToString());
            }
        }
    }
}
