/*
 * A design menu item that exposes its child menu items as a DesignMenuCollection.
 */
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.Utils.Collections;

namespace FendaVan.WebPluginFramework.License
{
    public interface IDesignMenu
    {
        DesignMenuCollection Childs { get; }
    }
}
