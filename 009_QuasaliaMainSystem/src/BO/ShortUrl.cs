/*
 * Persisted mapping from a long ID key to a non-null URL of at most 200 characters.
 */
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;

namespace Quasalia.MainSystem.BO
{
    [BOClass]
    [KeyField("ID")]
    public class ShortUrl
    {
        public long ID
        {
            get;
            set;
        }

        [DbColumn(Length=200, AllowNull=false)]
        public string Url
        {
            get;
            set;
        }
    }
}
