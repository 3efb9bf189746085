/*
 * Serves tiles and their icons, merging in those of other subsystems when running as the main
 * system. Icons are loaded once, lazily, into a table keyed by a short hash-based tag that is also
 * written onto each plugin tile; GetMyTiles forces that load before mapping tiles, so every tile
 * carries its tag. Icon lookups by tag try the local table first, then each other subsystem's full
 * icon table, fetched once per subsystem and cached.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.JsonRpc;
using Forks.Json;
using Forks.Utils;
using System.Collections.Generic;
using Quasalia.Hippo;
using Forks.Utils.IO;

namespace FendaVan.WebPluginFramework.Rpcs
{
    [Rpc(RpcFlags.Anonymous)]
    public static class HippoRpcs
    {
        [Rpc(RpcFlags.Anonymous)]
        public static IList<Tile> GetMyTiles()
        {
            // Must run before ToTile, which copies the tag that the lazy icon load writes onto
            // each tile.
            EnsureIconETags();
            var list = PluginManager.Current.GlobalHippoTiles.Values
                .Where(FilterTile)
                .Select(ToTile).ToList();

            const string mainSystem = "MainSystem";
            if (Wpf.SubSystem == mainSystem)
            {
                var sub = SystemNames.Current.Keys.Where(key => key != mainSystem);

                // Subsystems are queried in parallel: a failing call is logged and skipped, the
                // lock keeps AddRange calls from overlapping, and remote tiles follow local ones
                // in no fixed order.
                System.Threading.Tasks.Parallel.ForEach(sub, sys =>
                {
                    var url = string.Format("/{0}/System/HippoRpcs/GetMyTiles", sys);
                    try
                    {
                        var json = RemoteBL.RestCall<IList<Forks.JsonRpc.Client.Data.RpcObject>>(url);
                        var items = json.Select(x => new Tile()
                        {
                            IconETag = x.Get<string>("IconETag"),
                            IsFolder = x.Get<bool>("IsFolder"),
                            Path = x.Get<string>("Path"),
                            Title = x.Get<string>("Title"),
                            Type = x.Get<string>("Type")
                        });

                        lock (list)
                            list.AddRange(items);
                    }
                    catch (Exception ex)
                    {
                        mLogger.Warning(string.Format("调用{0}时出现错误:{1}", url, ex.Message));
                    }
                });
            }

            return list;
        }

        static Logger mLogger = new Logger("HippoRpcs");

        private static void EnsureIconETags()
        {
            // Reading Value runs the loader on first use only; the local itself is not used.
            var icons = mAllIcons.Value;
        }

        static Lazy<Dictionary<string, byte[]>> mAllIcons = new Lazy<Dictionary<string, byte[]>>(() =>
            {
                Dictionary<string, byte[]> dict = new Dictionary<string, byte[]>();
                foreach (var tile in PluginManager.Current.GlobalHippoTiles.Values)
                {
                    var path = Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, tile.Icon);
                    var data = FS.ReadAllBytes(path);
                    var hash = MD5.Create().ComputeHash(data);
                    // The first 8 Base64 characters of the MD5 hash (48 bits) form the tag, with +
                    // and / swapped for - and _ so it can appear in URLs.
                    var eTag = Convert.ToBase64String(hash).Substring(0, 8).Replace('+', '-').Replace('/', '_');
                    tile.IocnETag = eTag;
                    // Tiles with identical icon bytes share a tag and one stored entry; the first
                    // file's data is kept.
                    if (dict.ContainsKey(eTag))
                    {
                        // 假设eTag不会冲突
                    }
                    else
                        dict.Add(eTag, data);
                }

                return dict;
            });

        [Rpc(RpcFlags.Anonymous)]
        public static IDictionary<string, byte[]> GetAllIcons()
        {
            return mAllIcons.Value;
        }

        [Rpc(RpcFlags.Anonymous)]
        public static List<byte[]> DownloadIcons(string[] etags)
        {
            // The result lines up with the request: one entry per tag, null where no system has
            // that tag.
            var list = new List<byte[]>(etags.Length);
            foreach (var e in etags)
            {
                list.Add(GetIconDataByETag(e));
            }

            return list;
        }

        private static byte[] GetIconDataByETag(string etag)
        {
            if (mAllIcons.Value.ContainsKey(etag))
                return mAllIcons.Value[etag];

            const string MainSystem = "MainSystem";
            var subs = SystemNames.Current.Keys.Where(key => key != MainSystem);
            foreach (var sys in subs)
            {
                try
                {
                    // A subsystem's table is cached after its first successful fetch; a failing
                    // fetch throws out of GetOrAdd, is not cached, and is retried on the next
                    // lookup.
                    var icons = mChildSystemIconCache.GetOrAdd(sys, cacheKey =>
                         {
                             var url = string.Format("/{0}/System/HippoRpcs/GetAllIcons", cacheKey);
                             var icons1 = RemoteBL.RestCall<Dictionary<string, byte[]>>(url);
                             return icons1;
                         });
                    if (icons.ContainsKey(etag))
                        return icons[etag];
                }
                catch (Exception ex)
                {
                    mLogger.Warning(string.Format("调用/{0}/System/HippoRpcs/GetAllIcons时出现错误:{1}", sys, ex.Message));
                }
            }

            // Reached when neither the local table nor any reachable subsystem has the tag.
            return null;
        }

        static System.Collections.Concurrent.ConcurrentDictionary<string, Dictionary<string, byte[]>> mChildSystemIconCache
            = new System.Collections.Concurrent.ConcurrentDictionary<string, Dictionary<string, byte[]>>();

        /// <summary>
        /// A tile passes when it targets no system or this one, FeatureUtil.FeaturesEnabled accepts
        /// its features, and the user holds every listed role; an empty role list imposes no role
        /// check.
        /// </summary>
        private static bool FilterTile(PluginHippoTile tile)
        {
            if (!string.IsNullOrEmpty(tile.TargetSystem) && tile.TargetSystem != Wpf.SubSystem)
                return false;

            if (!FeatureUtil.FeaturesEnabled(tile.Features))
                return false;

            var user = BLContext.User;
            foreach (var role in tile.Roles)
            {
                if (!user.IsInRole(role))
                    return false;
            }

            return true;
        }

        private static Quasalia.Hippo.Tile ToTile(PluginHippoTile item)
        {
            Quasalia.Hippo.Tile tile = new Quasalia.Hippo.Tile()
            {
                Title = item.Title,
                Path = item.Path,
                Type = item.Type,
                IsFolder = false,
                IconETag = item.IocnETag
            };

            return tile;
        }
    }
}
