/*
 * Maps cache table types to the updater types that refresh them, and creates fresh updater objects
 * on request. Explicit registrations go into one static dictionary shared by all callers.
 * GetUpdaters checks that dictionary first and falls back to the CacheTableAttribute on the table
 * type only when no entry exists, so a registration made before the lookup overrides the
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUASALIA.B3Frameworks.CacheTables
{
    public class CacheTableUtil
    {
        /// <summary>
        /// Keyed by cache table type; an entry here takes precedence over the attribute's
        /// DefaultUpdaterTypes.
        /// </summary>
        static Dictionary<Type, Type[]> mCacheTableUpdatersDic = new Dictionary<Type, Type[]>();

        /// <summary>
        /// 给缓存表注册更新器，不用通过特性
        /// </summary>
        /// <param name="cacheTableType">缓存表类型</param>
        /// <param name="updaterType">更新器类型</param>
        public static void RegisterUpdater(Type cacheTableType, Type updaterType)
        {
            // Passes overwriteExisting as false, so registering the same table twice through this
            // overload throws.
            RegisterUpdater(cacheTableType, new[] { updaterType }, false);
        }

        /// <summary>
        /// 给缓存表注册更新器，覆盖特性里的定义
        /// </summary>
        /// <param name="cacheTableType">缓存表类型</param>
        /// <param name="updaterTypes">更新器类型列表</param>
        /// <param name="overwriteExisting">如果已注册过，是否覆盖</param>
        public static void RegisterUpdater(Type cacheTableType, Type[] updaterTypes, bool overwriteExisting = false)
        {
            // With overwriteExisting true, the indexer assignment replaces the earlier array
            // instead of merging with it.
            if (!overwriteExisting && mCacheTableUpdatersDic.ContainsKey(cacheTableType))
            {
                throw new Exception(string.Format("缓存表{0}已经注册了更新器", cacheTableType.FullName));
            }
            mCacheTableUpdatersDic[cacheTableType] = updaterTypes;
        }

        /// <summary>
        /// 获取指定缓存表的所有更新器
        /// </summary>
        public static IList<ICacheTableUpdater> GetUpdaters(Type cacheTableType)
        {
            Type[] updaterTypes;
            if (!mCacheTableUpdatersDic.TryGetValue(cacheTableType, out updaterTypes))
            {
                // First() throws if the type has no CacheTableAttribute; the false argument means
                // attributes inherited from base classes are not searched.
                var atr = (CacheTableAttribute)cacheTableType.GetCustomAttributes(typeof(CacheTableAttribute), false).First();
                updaterTypes = atr.DefaultUpdaterTypes;
            }

            // An empty array is rejected here whether it came from a registration or from the
            // attribute, so callers never receive an empty list.
            if (updaterTypes.Length == 0)
            {
                throw new Exception(string.Format("缓存表{0}上未定义更新器", cacheTableType.FullName));
            }

            // Each call builds new instances through parameterless constructors, so updaters are
            // never shared between calls; the cast throws if a registered type does not implement
            // ICacheTableUpdater.
            return updaterTypes.Select(item => (ICacheTableUpdater)Activator.CreateInstance(item)).ToList();
        }
        
    }



}
