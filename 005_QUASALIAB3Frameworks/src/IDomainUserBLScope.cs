/*
 * Business context that also exposes the current DomainContext.
 */
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BL;

namespace QUASALIA.B3Frameworks
{
    public interface IDomainUserBLScope: IBLContext
    {
        DomainContext DomainContext { get; }
    }
}
