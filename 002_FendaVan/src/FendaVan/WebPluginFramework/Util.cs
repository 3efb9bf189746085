/*
 * Helpers that walk an ASP.NET control tree and apply an action to each control of a given type,
 * plus a handle to the plugin named System, looked up once.
 */
using System;
using System.Web;
using System.Web.UI;
using Forks.Utils;
using FendaVan.WebControls2;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.EnterpriseServices.DFXaml2;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using System.Net.Mail;
using System.Web.UI.WebControls;
using System.Linq.Expressions;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace FendaVan.WebPluginFramework
{
    internal static class Util
    {
        public static void ForeachChild<T>(Control parent, Action<T> action) where T : class
        {          
            // Depth-first over all descendants; a matching control's own children are still
            // visited.
            foreach (Control ctrl in parent.Controls)
            {
                if (ctrl is T)
                {
                    (ctrl as T).MapNull(action);
                }              
                ForeachChild(ctrl, action);
            }
        }
        public static void ForeachChild<T>(Control parent, int levels, Action<T> action) where T : class
        {           
                foreach (Control ctrl in parent.Controls)
                {
                    if (ctrl is T)
                        (ctrl as T).MapNull(action);
                    // Levels 1 visits only direct children and 2 adds grandchildren; 0 or less
                    // still visits direct children, because the loop runs before the check.
                    if (levels > 1)
                        ForeachChild(ctrl, levels - 1, action);
                }           
        }

        public static readonly Plugin SystemPlugin = PluginManager.Current.FindByName("System");

    }
}
