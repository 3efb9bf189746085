/*
 * Contract for a named, described action with a feature list that runs against a domain object and
 * a parameter inside a DMO context.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace FendaVan.WebPluginFramework.BIPlugins.BLEvents
{
    public interface IBLMethodAction
    {
        string Name { get; }
        string Description { get; }
        IList<string> Features { get; }
        void Execute(IDmoContext context, object dmo, object parameter);
    }
}
