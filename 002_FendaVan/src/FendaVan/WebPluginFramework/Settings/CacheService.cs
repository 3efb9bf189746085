/*
 * Wraps the ASP.NET application cache: outside an HTTP request Set and Remove do nothing and Get
 * returns null.
 */
using Forks.Utils.Caching;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;

namespace FendaVan.WebPluginFramework.Settings
{
    internal sealed class CacheService : ICacheService
    {
        public void Set(string key, object data, Action<string, object> onRemove)
        {
            if (HttpContext.Current == null) return;
            Cache cache = HttpContext.Current.Cache;
            // Sliding expiry: each access extends an entry's life by 15 minutes, with no absolute
            // expiry and no dependency.
            cache.Insert(key, data, null
                , System.Web.Caching.Cache.NoAbsoluteExpiration
                , new TimeSpan(0, 15, 0)
                , System.Web.Caching.CacheItemPriority.Normal
                , delegate(string k, object v, CacheItemRemovedReason reason)
                {
                    // An explicit Remove, or replacing the key with a new Insert, reports Removed
                    // and is skipped; expiry and memory pressure do reach the callback.
                    if (onRemove != null && reason != CacheItemRemovedReason.Removed)
                    {
                        onRemove(k,v);
                    }
                });
        }

        public void Remove(string key)
        {
            if (HttpContext.Current != null)
                HttpContext.Current.Cache.Remove(key);
        }


        public object Get(string key)
        {
            if (HttpContext.Current != null)
            {
                return HttpContext.Current.Cache[key];
            }
            return null;
        }
    }
}
