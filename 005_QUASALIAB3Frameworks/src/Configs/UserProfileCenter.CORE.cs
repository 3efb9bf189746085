/*
 * ConfigItem wraps one editable field of a profile type and reads that field's current value on
 * demand. UserProfileCenter and DomainUserProfileCenter are parallel. On first access, once per
 * process, each builds a list with one ConfigItem for every field of every registered BO type
 * derived from its base type, skipping ID, ignored fields and reference fields. Each also caches
 * loaded profile objects per type in HttpContext.Items, so a type is loaded at most once per
 * request. Reading DispayValue goes through LoadBO, which picks the center that matches the item's
 * base type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Forks.EnterpriseServices.DataForm;
using Forks.Json;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using System.Reflection;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.Configs {
    /// <summary>BO包装类型</summary>
    [Serializable]
    [DFClass]
    public class ConfigItem {

        /// <summary>创建BO包装类型</summary>
        /// <param name="boType"></param>
        /// <param name="field"></param>
        public ConfigItem(Type boType, IDFField field) {
            // Prompt and logic name are copied from the field's DF metadata. DisplayNameSpell
            // holds Converter.GetPinYin applied to the prompt.
            this.BoType = boType;
            this.DFField = field;
            this.DisplayName = field.Prompt;
            this.DisplayNameSpell = Converter.GetPinYin(this.DisplayName);
            this.BoLogicName = field.DFInfo.LogicName;
        }

        /// <summary>BO类型</summary>
        public Type BoType { get; set; }

        /// <summary>DF字段</summary>
        public IDFField DFField { get; set; }

        /// <summary>展现值DF字段</summary>
        public IDFField DisplayValueDFField { get; set; }

        /// <summary>显示名称</summary>
        [LogicName("配置项")]
        public string DisplayName { get; set; }

        /// <summary>显示名称拼音</summary>
        public string DisplayNameSpell { get; set; }

        /// <summary>BO逻辑说明</summary>
        [LogicName("配置对象")]
        public string BoLogicName { get; set; }

        /// <summary>获取展示值</summary>
        private object GetDisplayValue() {
            // Fetches the owning profile object through the request cache. It then reads
            // DisplayValueDFField when one was set, and otherwise the field itself.
            object bo = LoadBO();
            if (DisplayValueDFField == null) {
                return DFField.GetValue(bo);
            }
            return DisplayValueDFField.GetValue(bo);
        }

        private object LoadBO() {
            // Types derived from neither profile base throw NotSupportedException.
            if (typeof(UserProfileBase).IsAssignableFrom(this.BoType)) {
                return UserProfileCenter.GetContextConfig(this.BoType);
            }
            if (typeof(DomainUserProfileBase).IsAssignableFrom(this.BoType)) {
                return DomainUserProfileCenter.GetContextConfig(this.BoType);
            }
            throw new NotSupportedException();
        }

        /// <summary>BO对象</summary>
        [LogicName("值")]
        public object DispayValue {
            // Computed again on every read and never stored. It depends on HttpContext.Current
            // through the request cache.
            get {
                return GetDisplayValue();
            }
        }
    }

    /// <summary>个性设置中心</summary>
    public static class UserProfileCenter {

        /// <summary>全部配置项</summary>
        public static List<ConfigItem> ConfigItemList {
            get {
                return mConfigItemList.Value;
            }
        }

        /// <summary>请求级缓存</summary>
        private static Dictionary<Type, object> contextCache {
            // Needs an active request. The dictionary is created on first use under
            // "UserProfileContext", a key kept apart from the domain center's key so the two
            // caches never mix.
            get {
                HttpContext httpContext = HttpContext.Current;
                if (!httpContext.Items.Contains("UserProfileContext")) {
                    httpContext.Items["UserProfileContext"] = new Dictionary<Type, object>();
                }
                return httpContext.Items["UserProfileContext"] as Dictionary<Type, object>;
            }
        }

        internal static object GetContextConfig(Type BoType) {

            //context 缓存
            Dictionary<Type, object> cache = contextCache;
            // The first call for a type in a request runs UserProfileUtil.Load. Later calls return
            // that same object, so changes made to it are visible to the rest of the request.
            if (!cache.ContainsKey(BoType)) {
                cache.Add(BoType, UserProfileUtil.Load(BoType));
            }
            object config = cache[BoType];

            return config;
        }

        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe, run-once initialization, so the list is built
        /// only once per process.
        /// </summary>
        private static Lazy<List<ConfigItem>> mConfigItemList = new Lazy<List<ConfigItem>>(() => {
            List<ConfigItem> items = new List<ConfigItem>();
            foreach (BOInfo boInfo in TypeUtil.AllBOInfoList) {
                // A type-level UnitedConfigIgnored attribute drops every field of that type.
                if (ReflectionUtil.EIsDefined<UnitedConfigIgnoredAttribute>(boInfo.Type, true)) {
                    continue;
                }
                if (!typeof(UserProfileBase).IsAssignableFrom(boInfo.Type)) {
                    continue;
                }
                foreach (IDFField field in DFInfo.Get(boInfo.Type).Fields) {
                    // ID is the record key and is not offered as a setting.
                    if (field.Name == "ID") {
                        continue;
                    }
                    PropertyInfo property = boInfo.Type.GetProperty(field.Name);
                    if (ReflectionUtil.EIsDefined<UnitedConfigIgnoredAttribute>(property, true)) {
                        continue;
                    }
                    // Fields marked ReferenceTo are skipped.
                    if (ReflectionUtil.EIsDefined<ReferenceToAttribute>(property, true)) {
                        continue;
                    }
                    ConfigItem item = new ConfigItem(boInfo.Type, field);
                    // Takes the first DisplayField extension property declared directly on the
                    // property (inherit false) and turns its value into a string.
                    string displayField = ReflectionUtil.EGetAttributes<DFExtPropertyAttribute>(property, false)
                        .Where(attr => attr.Key == "DisplayField")
                        .Select(attr => attr.Value.ToString())
                        .FirstOrDefault();
                    if (!string.IsNullOrEmpty(displayField)) {
                        // Resolved against the same type's DF fields, so DisplayField must name
                        // another field of that type.
                        item.DisplayValueDFField = field.DFInfo.Fields[displayField];
                    }
                    items.Add(item);
                }
            }
            return items;
        });
    }

    /// <summary>个性设置中心</summary>
    public static class DomainUserProfileCenter {

        /// <summary>全部配置项</summary>
        public static List<ConfigItem> ConfigItemList {
            get {
                return mConfigItemList.Value;
            }
        }

        /// <summary>请求级缓存</summary>
        private static Dictionary<Type, object> contextCache {
            get {
                HttpContext httpContext = HttpContext.Current;
                // Same pattern as UserProfileCenter but under its own key,
                // "DomainUserProfileContext".
                if (!httpContext.Items.Contains("DomainUserProfileContext")) {
                    httpContext.Items["DomainUserProfileContext"] = new Dictionary<Type, object>();
                }
                return httpContext.Items["DomainUserProfileContext"] as Dictionary<Type, object>;
            }
        }

        internal static object GetContextConfig(Type BoType) {

            //context 缓存
            Dictionary<Type, object> cache = contextCache;
            if (!cache.ContainsKey(BoType)) {
                // Loads through DomainUserProfileUtil, once per type per request.
                cache.Add(BoType, DomainUserProfileUtil.Load(BoType));
            }
            object config = cache[BoType];

            return config;
        }

        private static Lazy<List<ConfigItem>> mConfigItemList = new Lazy<List<ConfigItem>>(() => {
            List<ConfigItem> items = new List<ConfigItem>();
            foreach (BOInfo boInfo in TypeUtil.AllBOInfoList) {
                if (ReflectionUtil.EIsDefined<UnitedConfigIgnoredAttribute>(boInfo.Type, true)) {
                    continue;
                }
                // Only types derived from DomainUserProfileBase become items here. Otherwise the
                // filtering matches UserProfileCenter.
                if (!typeof(DomainUserProfileBase).IsAssignableFrom(boInfo.Type)) {
                    continue;
                }
                foreach (IDFField field in DFInfo.Get(boInfo.Type).Fields) {
                    if (field.Name == "ID") {
                        continue;
                    }
                    PropertyInfo property = boInfo.Type.GetProperty(field.Name);
                    if (ReflectionUtil.EIsDefined<UnitedConfigIgnoredAttribute>(property, true)) {
                        continue;
                    }
                    if (ReflectionUtil.EIsDefined<ReferenceToAttribute>(property, true)) {
                        continue;
                    }
                    ConfigItem item = new ConfigItem(boInfo.Type, field);
                    string displayField = ReflectionUtil.EGetAttributes<DFExtPropertyAttribute>(property, false)
                        .Where(attr => attr.Key == "DisplayField")
                        .Select(attr => attr.Value.ToString())
                        .FirstOrDefault();
                    if (!string.IsNullOrEmpty(displayField)) {
                        item.DisplayValueDFField = field.DFInfo.Fields[displayField];
                    }
                    items.Add(item);
                }
            }
            return items;
        });
    }

}
