/*
 * Manages a single record of type T shared by all domains, always stored under ID 0. Load returns
 * it or a new unsaved T, LoadCached keeps the result under a key built only from the type name,
 * and Save and Delete drop that key so later cached reads reload it.
 */
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using Forks.Utils.Caching;
using System;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    public class SingletonDmoBL<T> : BusinessClass where T : SingletonDmo , new()
    {

        public void Delete()
        {
            //查询出唯一对象
            T dmo = (T)Session.Load(new DmoIdentity(typeof(T), 0L));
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
            // Checks for the fixed key 0, the same key Load and Delete read.
            return InnerBLUtil.ExistsDmo<T>(Session, new Tuple<string, object>("ID", 0L));
        }

        /// <summary>
        /// 加载唯一对象
        /// </summary>
        /// <returns></returns>
        public T Load()
        {
            //查询出唯一对象
            T dmo = (T)Session.Load(new DmoIdentity(typeof(T), 0L));
            //检验是否存在
            if (dmo == null)
            {
                dmo = new T();
            }
            return dmo;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="dmo"></param>
        public void Save(T dmo)
        {
            // Save accepts only objects whose ID is still 0, the fixed key used by Load, Exist and
            // Delete.
            PCheck.IsTrue(dmo.ID == 0);

            Session.AddUpdateOrInsert(dmo);

            CacheManager.Remove(CreateCacheKey());

        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <returns></returns>
        public T LoadCached()
        {
            // A missing record is cached as a new T until Save or Delete removes the entry.
            return CacheManager.GetOrSet(CreateCacheKey(), p1 => Load());
        }

        private string CreateCacheKey()
        {
            // With no domain part in the key, every domain reads the same cached entry.
            return string.Format("Cache_{0}", typeof(T).FullName);
        }

    }


}
