/*
 * Tags a type with the URL of its edit page and keeps a per-type cache of the URL found by
 * reflection, so GetUrl reflects at most once per type in the normal case.
 */
using System;
using System.Collections.Concurrent;

namespace QUASALIA.B3Frameworks.Attributes
{
    /// <summary>
    /// 单据编辑URL
    /// </summary>
    public sealed class EditUrlAttribute : Attribute
    {
        private readonly string mUrl;
        /// <summary>
        /// 构建一个对象
        /// </summary>
        /// <param name="url">编辑单据的URL</param>
        public EditUrlAttribute(string url)
        {
            this.mUrl = url;
        }

        /// <summary>
        /// 编辑URL
        /// </summary>
        public string Url
        {
            get { return this.mUrl; }
        }
        
        /// <summary>
        /// Shared by all callers for the process lifetime; this class never removes entries.
        /// </summary>
        static ConcurrentDictionary<Type, string> mTypeEditUrls = new ConcurrentDictionary<Type, string>();
        /// <summary>
        /// 返回类型对应的EditUrl属性
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public static string GetUrl(Type type)
        {
            return mTypeEditUrls.GetOrAdd(type, key =>
            {
                object[] attrs = key.GetCustomAttributes(typeof(EditUrlAttribute), false);
                // A type without the attribute caches null, so later calls return null without
                // reflecting again; base-class attributes are not looked at.
                if (attrs.Length == 0)
                    return null;
                else
                    return ((EditUrlAttribute)attrs[0]).Url;
            });
        }
    }

}
