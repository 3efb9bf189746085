/*
 * At PreRender, attaches client-side selection behavior to a control. It registers the
 * SelectionExtender.js web resource under one fixed key, so it is included once per page. It then
 * adds a startup script that constructs a SelectionExtender for the control and the checkbox
 * panel.
 */
using System;
using Forks.Utils;
using System.Web.UI;
using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework.Controls
{
    sealed class SelectionExtender
    {
        public SelectionExtender(Control con, Control/*总的复选框，全选*/ pnlCheckBoxes)
        {
            con.PreRender += new EventHandler((sender, e) =>
            {
                Page p = con.Page;

                //register javascript
                string url = TSWebResource.GetUrl(typeof(SelectionExtender).FullName + ".js",
                    typeof(SelectionExtender).Assembly);

                p.ClientScript.RegisterClientScriptInclude(typeof(SelectionExtender), "Extender", url);

                // Client IDs are spliced into the script. For example, grid1 and pnl1 give "new
                // SelectionExtender(document.all.grid1, pnl1);". Keying the startup script by
                // con.ClientID gives each extended control its own call.
                string script = string.Format("new SelectionExtender(document.all.{0}, {1});",
                    con.ClientID, pnlCheckBoxes.ClientID);

                p.ClientScript.RegisterStartupScript(typeof(SelectionExtender), con.ClientID,
                    script, true);
            });
        }
    }
}
