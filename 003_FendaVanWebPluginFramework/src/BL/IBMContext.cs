/*
 * Extends the DMO context with the acting user, the current time and date, and a string-keyed item
 * bag shared during a call.
 */
using System;
using FendaVan.WebPluginFramework.BL;
using System.Security.Principal;
using Forks.EnterpriseServices.BusinessInterfaces;
using System.Collections.Generic;

namespace FendaVan.WebPluginFramework.BL
{
    public interface IBMContext : IDmoContext
    {
        WpfUser User { get; }
        DateTime Now { get; }
        DateTime Today { get; }

        IDictionary<string, object> Items { get; }
    }
}
