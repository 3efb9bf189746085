/*
 * Standalone record keyed by ID that does not derive from BaseInfo, so it declares its own Name
 * plus Technics, SortNum and Shortcut.
 */
namespace QUASALIA.B3ClientService.BO
{
    using Forks.EnterpriseServices.DomainObjects2;
    using System;
    using FendaVan.WebPluginFramework;

    [KeyField("ID"), BOClass, Serializable]
    public class Livestock
    {
        public long ID { get; set; }

        public string Name { get; set; }

        public short Technics { get; set; }

        public int? SortNum { get; set; }

        public string Shortcut { get; set; }
    }
}
