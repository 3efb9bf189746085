/*
 * Chooses the cache service for CacheManager: a HashtableCacheService when the WCF flag is set in
 * StartUpType, otherwise Settings.CacheService.
 */
using Forks.Utils.Caching;

namespace FendaVan.WebPluginFramework.Initing
{
    internal sealed class InitCacheManager : IInitStep
    {
        public void Execute(InitContext context)
        {
            ICacheService ics;
            // This is a flag test, so a start-up type that combines WCF with other flags still
            // selects the hashtable cache.
            if ((context.StartUpType & StartUpType.WCF) == StartUpType.WCF)
                ics = new HashtableCacheService();
            else
                ics = new Settings.CacheService();

            CacheManager.Init(ics);
        }

        public string Name { get { return "CacheManager"; } }
    }
}
