/*
 * Per-call context carrying the user, the client IP address and the client software name, all
 * settable.
 */
using System.Security.Principal;

namespace FendaVan.WebPluginFramework
{
    public interface IBLContext
    {
        WpfUser User { get; set; }
        string ClientIP { get; set; }
        string ClientSoftware { get; set; }
    }
}
