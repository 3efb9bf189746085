/*
 * A typed List of OutlookPanel with no added members, used for OutlookBar.Panels.
 */
using System.Collections.Generic;

namespace FendaVan.WebControls2
{
    public class OutlookPanelCollection : System.Collections.Generic.List<OutlookPanel>
    {
    }
}
