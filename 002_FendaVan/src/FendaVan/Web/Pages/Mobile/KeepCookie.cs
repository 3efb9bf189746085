using FendaVan.WebPluginFramework.Pages;

namespace FendaVan.Web.Pages.Mobile
{
    /// <summary>
    /// The page that each mobile page (MobileServerPage) reloads every 30 seconds in a hidden frame: the request, with
    /// the user's cookie, keeps the user's session alive while the page is open. It answers a blank page.
    /// </summary>
    sealed class KeepCookie : SimplePage
    {
        protected override void RegisterEnvironment()
        {
        }
    }
}
