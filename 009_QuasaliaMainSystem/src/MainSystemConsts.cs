/*
 * Holds feature codes as shared string constants, grouped under Features.
 */
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem
{
    public static class MainSystemConsts
    {
        public static class Features
        {
            public const string  支持云贝系统="MainSystem.0008";
        }
    }
}
