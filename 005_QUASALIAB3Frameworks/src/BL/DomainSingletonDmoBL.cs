/*
 * Manages one record of type T per domain, whose ID is the current domain ID. Load reads it or
 * hands back a new unsaved T, LoadCached keeps that result under a key built from the type name
 * and the domain, and Save and Delete write to the session and then drop the cached entry so the
 * next LoadCached reloads.
 */
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils.Caching;
using System;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    public class DomainSingletonDmoBL<T> : BusinessClass where T : DomainSingletonDmo, new()
    {

        public void Delete()
        {
            long domainID = DomainContext.Current.ID;
            //查询出唯一对象
            T dmo = (T)Session.Load(new DmoIdentity(typeof(T), domainID));
            //检验是否存在
            if (dmo != null)
            {
                //检测是否有单据使用参照了该参照类
                InnerBLUtil.EnsureDmoNotIsUsed(Session, dmo);
                //删除
                Session.Delete(dmo);

                //移除缓存
                CacheManager.Remove(CreateCacheKey());
            }
        }

        /// <summary>
        /// 判断当前是否存在该对象
        /// </summary>
        /// <returns></returns>
        public bool Exist()
        {
            return InnerBLUtil.ExistsDmo<T>(Session, new Tuple<string, object>("ID", DomainContext.Current.ID));
        }

        /// <summary>
        /// 加载唯一对象
        /// </summary>
        /// <returns></returns>
        public T Load()
        {
            long domainID = DomainContext.Current.ID;
            //查询出唯一对象
            T dmo = (T)Session.Load(new DmoIdentity(typeof(T), domainID));
            //检验是否存在
            if (dmo == null)
            {
                // A missing record yields a new T, never null; LoadCached caches this default too
                // until a Save or Delete clears it.
                dmo = new T();
            }
            return dmo;
        }

        /// <summary>
        /// Runs before the ID is set, so an override that changes ID has it overwritten.
        /// </summary>
        protected virtual void BeforeSave(T dmo)
        {
            
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="dmo"></param>
        public void Save(T dmo)
        {
            BeforeSave(dmo);

            dmo.ID = DomainContext.Current.ID;
            Session.AddUpdateOrInsert(dmo);
            // The cache is removed only after Go returns, so a failure there leaves the cached
            // copy in place.
            Session.Go();

            CacheManager.Remove(CreateCacheKey());
        }

        private string CreateCacheKey()
        {
            // For a type Foo in domain 5 this gives "Cache_" plus Foo's full name plus "_5", so
            // each domain has its own entry.
            return string.Format("Cache_{0}_{1}", typeof(T).FullName, DomainContext.Current.ID);
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <returns></returns>
        public T LoadCached()
        {
            return CacheManager.GetOrSet(CreateCacheKey(), p1 => Load());
        }

    }


}
