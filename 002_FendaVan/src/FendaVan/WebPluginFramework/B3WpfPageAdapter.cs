/*
 * Holds one process-wide factory for dialog buttons: CreateDialogButton passes the url to the
 * function registered last and returns null until one is registered.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Security.Permissions;
using System.Web;

namespace FendaVan.WebPluginFramework
{
    public static class B3WpfPageAdapter
    {
        private static Func<string, Button> mCreateDialogButtonFunc;

        public static void RegisterDialogButton(
            Func<string, Button> func)
        {
            mCreateDialogButtonFunc = func;
        }

        public static Button CreateDialogButton(string url)
        {
            if (mCreateDialogButtonFunc == null)
            {
                return null;
            }
            return mCreateDialogButtonFunc(url);
        }
    }
}
