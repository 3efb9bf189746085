/*
 * Cached front end for script storage over a swappable IBLMethodEventsIOService, the database
 * service by default. Get reads through the cache, whose keys are a private prefix plus the
 * method. Put first compiles the new script so invalid text throws before anything changes, then
 * drops the old compiled code and record, stores the new one and evicts the cache entry. Init
 * replaces the backing service and registers a reset that restores the database one.
 */
using Forks.Utils;
using Forks.Utils.Caching;

namespace FendaVan.WebPluginFramework.BIPlugins{
    public static class BLMethodEventsIOService{
        private static IBLMethodEventsIOService mCurrent=new BLMethodEventsDBIOService();
        private static IBLMethodEventsIOService Current{
            get{
                return mCurrent;
            }
        }

        /// <summary>
        /// A unique prefix keeps these keys apart from other cache users.
        /// </summary>
        private static readonly string CachePrefix=Forks.Utils.Caching.CacheManager.NewPrefix();
        
        public static string Get(string method){
            // The loader recovers the method from the key by stripping the prefix, e.g. prefix +
            // "IUserBL.Create" loads "IUserBL.Create".
            return CacheManager.GetOrSet(GetCacheKey(method),(string x)=>Current.Get(x.Substring(CachePrefix.Length)));
        }

        public static void Put(string method,string script){
            Put(null, null, null, method, script);
        }

        private static string GetCacheKey(string method)
        {
            return CachePrefix + method;
        }

        public static void Put(string puglin,string blInterface,string methodName,string method, string script){
            CheckScript(script);
            // This Get may repopulate the cache with the old script; the eviction after the write
            // ensures the next Get returns the new one.
            var old = Get(method);
            if (old != null)
            {
                // The compiled-code pool is keyed by script text, so the old text is what must be
                // removed.
                BLEvents.CompiledCodePool.Remove(old);
                Reset(method);
            }
            Current.Put(puglin,blInterface,methodName,method, script);
            Forks.Utils.Caching.CacheManager.Remove(GetCacheKey(method));
        }

        private static void CheckScript(string script)
        {
            BLEvents.CompiledCodePool.Compile(script);
        }

        public static void Reset(string method)
        {
            Forks.Utils.Caching.CacheManager.Remove(GetCacheKey(method));
            Current.Reset(method);
            
        }

        public static void Init(IBLMethodEventsIOService service)
        {
            // Replacing is only allowed while the default database service (or nothing) is
            // installed, so a second custom Init fails the assertion.
            PCheck.Assert(mCurrent==null||mCurrent is BLMethodEventsDBIOService,"{0}",mCurrent);
            mCurrent = service;
            // Registers the parameterless Reset, which puts the database service back when
            // ResetUtil runs its resets.
            ResetUtil.Add(Reset);
        }

        private static void Reset()
        {
            mCurrent=new BLMethodEventsDBIOService();
        }
    }
}
