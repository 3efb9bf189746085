/*
 * Gives the same per-type cached URL lookup as EditUrlAttribute, here for a list page, and
 * AttributeUsage limits it to one non-inherited use on a class.
 */
using System;
using System.Collections.Concurrent;


namespace QUASALIA.B3Frameworks.Attributes
{
    /// <summary>
    /// 单据列表URL
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ListUrlAttribute : Attribute
    {
        private readonly string mUrl;

        /// <summary>
        /// 构建一个对象
        /// </summary>
        /// <param name="url">单据列表的URL</param>
        public ListUrlAttribute(string url)
        {
            this.mUrl = url;
        }

        /// <summary>
        /// 列表URL
        /// </summary>
        public string Url
        {
            get { return this.mUrl; }
        }

        /// <summary>
        /// Keyed by Type and kept separate from the edit-URL cache, so a type may cache a list URL
        /// and an edit URL independently.
        /// </summary>
        static ConcurrentDictionary<Type, string> mTypeListUrls = new ConcurrentDictionary<Type, string>();
        /// <summary>
        /// 返回类型对应的ListUrl属性
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static string GetUrl(Type type)
        {
            // Under concurrent first calls the factory may run more than once, but only one result
            // is stored and every caller gets that one.
            return mTypeListUrls.GetOrAdd(type, key =>
            {
                // The lookup ignores base classes, matching Inherited = false; a type with no
                // attribute yields a cached null.
                object[] attrs = key.GetCustomAttributes(typeof(ListUrlAttribute), false);
                if (attrs.Length == 0)
                    return null;
                else
                    return ((ListUrlAttribute)attrs[0]).Url;
            });
        }
    }
}
