/*
 * Attribute for a cache table class, taking any number of default updater types through the
 * constructor and returning that same array from DefaultUpdaterTypes.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.CacheTables
{
    /// <summary>
    /// 缓存表的样本Attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class CacheTableAttribute : Attribute
    {
        private Type[] mDefaultUpdaterTypes;

        public CacheTableAttribute(params Type[] defaultUpdaterTypes)
        {
            mDefaultUpdaterTypes = defaultUpdaterTypes;
        }

        public Type[] DefaultUpdaterTypes { get { return mDefaultUpdaterTypes;} }
    }
}
