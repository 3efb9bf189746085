/*
 * Two IConfig implementations that turn template variable names into values for
 * ContentTemplate.FormatTemplate. Each holds fixed values and deferred getters. The indexer
 * returns a fixed value if one exists. Otherwise it runs the getter once, stores the result among
 * the values and returns it. Unknown names throw. The Dmo variant passes the session and object it
 * was built with to every getter.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks {
    #region 针对TDmo的ContentTemplateConfig

    /// <summary>内容模板Dmo配置</summary>
    /// <typeparam name="TDmo"></typeparam>
    public class ContentTemplateDmoConfig<TDmo> : IConfig {

        private readonly TDmo mDmo;
        private readonly IDmoSession mSession;
        private readonly Dictionary<string, object> valueDic = new Dictionary<string, object>();
        /// <summary>
        /// Getters are keyed by variable name and receive the stored session and object when first
        /// read.
        /// </summary>
        private readonly Dictionary<string, Func<IDmoSession, TDmo, object>> methodDic = new Dictionary<string, Func<IDmoSession, TDmo, object>>();

        public ContentTemplateDmoConfig(IDmoSession session, TDmo dmo) {
            mSession = session;
            mDmo = dmo;
        }

        /// <summary>索引器</summary>
        public object this[string name] {
            get {
                // A fixed value takes priority over a getter registered under the same name.
                if (valueDic.ContainsKey(name))
                    return valueDic[name];
                else if (methodDic.ContainsKey(name)) {
                    // The result is stored, so each getter runs at most once per name for this
                    // instance.
                    valueDic.Add(name, methodDic[name](mSession, mDmo));
                    return valueDic[name];
                }
                throw new Exception(string.Format("模板变量中没有定义{0}", name));
            }
        }

        /// <summary>添加值变量</summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddValue(string key, object value) {
            // Dictionary.Add throws on a duplicate key. That includes a name whose getter has
            // already been evaluated and stored here.
            valueDic.Add(key, value);
        }

        /// <summary>添加方法变量</summary>
        public void AddMethod(string key, Func<IDmoSession, TDmo, object> getMethod) {
            methodDic.Add(key, getMethod);
        }
    }

    #endregion

    /// <summary>内容模板配置</summary>
    public class ContentTemplateConfig : IConfig {

        private readonly Dictionary<string, object> mValueDic = new Dictionary<string, object>();
        private readonly Dictionary<string, Func<object>> mGetValueDic = new Dictionary<string, Func<object>>();

        /// <summary>索引器</summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object this[string name] {
            get {
                if (mValueDic.ContainsKey(name))
                    return mValueDic[name];
                else if (mGetValueDic.ContainsKey(name)) {
                    // Same caching as the Dmo variant: after the first read the getter is not
                    // called again.
                    mValueDic.Add(name, mGetValueDic[name]());
                    return mValueDic[name];
                }
                throw new Exception(string.Format("模板变量中没有定义{0}", name));
            }
        }

        /// <summary>添加值变量</summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddValue(string key, object value) {
            mValueDic.Add(key, value);
        }

        /// <summary>添加方法变量</summary>
        /// <param name="key"></param>
        /// <param name="getValue"></param>
        public void AddMethod(string key, Func<object> getValue) {
            mGetValueDic.Add(key, getValue);
        }

        /// <summary>
        /// Counts both fixed values and getters. FormatTemplate uses it to avoid adding a repeated
        /// placeholder name twice.
        /// </summary>
        internal bool ContainsKey(string key) {
            return mValueDic.ContainsKey(key) || mGetValueDic.ContainsKey(key);
        }
    }

}
