/*
 * Carries the licensed view used at run time: expiry, enabled folder and device lists, the design
 * menu and a description of the people limits. Expired is true when the expiry date is before
 * BLContext.Today, or when MaxPluginTime is 30 or more days after LicenseCreateTime; ExpiredInfo
 * turns this into a message. FeatureEnabled decides each feature name against PluginManager's
 * global feature resources. When no menu is set, it maps old code-style names through a fixed
 * table. DeviceEnable checks device names.
 */
using System;
using System.Collections.Generic;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework.License {
    /// <summary>
    /// 授权后文件夹权限控制
    /// </summary>
    internal sealed class FolderControl {
        /// <summary>
        /// Null skips the 30-day comparison in Expired.
        /// </summary>
        DateTime? me;

        /// <summary>
        /// 最新时间
        /// </summary>
        internal DateTime? MaxPluginTime {
            get { return me; }
            set { me = value; }
        }

        /// <summary>
        /// 授权创建时间
        /// </summary>
        DateTime mf;
        internal DateTime LicenseCreateTime {
            get { return mf; }
            set { mf = value; }
        }

        /// <summary>
        /// 目录树菜单
        /// </summary>
        public DesignMenuRoot Menu { get; set; }

        /// <summary>
        /// 到期时间
        /// </summary>
        DateTime mh;
        internal DateTime ExpireDate {
            get { return mh; }
            set { mh = value; }
        }

        /// <summary>
        /// 授权是否已经过期
        /// </summary>
        internal bool Expired {
            get {
                if (this.MaxPluginTime != null) {
                    var diff = this.MaxPluginTime.Value - this.LicenseCreateTime;
                    // For example, a creation time of 1 Jan and a MaxPluginTime of 31 Jan differ
                    // by 30 days, so the license is expired; a 29-day gap falls through to the
                    // date check.
                    if (diff >= new TimeSpan(30, 00, 00, 00)) {
                        return true;
                    }
                }
                return ExpireDate < BLContext.Today;
            }
        }

        /// <summary>
        /// 过期信息的描述
        /// </summary>
        internal string ExpiredInfo {
            get {
                if (this.Expired) return string.Format("当前系统已过期");
                // The +1 counts today, so a license expiring today shows 1. An expiry 9 days away
                // gives 10 and warns; 10 days away gives 11 and does not.
                var remind = (this.ExpireDate - BLContext.Today).Days + 1;
                if (remind <= 10) {
                    return string.Format("系统将要过期，离过期时间还有{0}天", remind);
                } else if (this.MaxPluginTime != null && this.MaxPluginTime > this.LicenseCreateTime) {
                    return string.Format("版本升级后没有更换授权文件，请尽快更换，逾期将不能使用");
                } else return string.Empty;
            }
        }

        /// <summary>
        /// 启用的功能文件夹
        /// </summary>
        List<string> mEnableFeatureNames = new List<string>();

        /// <summary>
        /// 启用的设备
        /// </summary>
        List<string> mEnableDevices = new List<string>();

        /// <summary>
        /// 旧照编码到文件夹路径的对应
        /// </summary>
        static Dictionary<string, string> mOldFeatureMapping = InitOldFeaturesMapping();

        /// <summary>
        /// Maps old code-style feature names to folder paths. FeatureEnabled uses it only when Menu
        /// is null and the name matches PluginFeatureResource.MatchName.
        /// </summary>
        private static Dictionary<string, string> InitOldFeaturesMapping() {
            return new Dictionary<string, string>() {
                { "KFC.0008", "/消息功能/KFC派车单审核发消息" },
                { "Sale.0071", "/设备接口/触摸屏配货电子秤接口" },
                { "Sale.0063", "/设备接口/成品入库单电子秤接口" },
                { "Sale.0062", "/设备接口/销售出库单电子秤接口" },
                { "Sale.0065", "/消息功能/帐单新建发消息" },
                { "Sale.0069", "/短信功能/收款单审核发短信" },
                { "Sale.0072", "/短信功能/销售订单审核发短信" },
                { "Sale.0064", "/消息功能/订单审核发消息" },
                { "Sale.0067", "/短信功能/订单申请审核/发成功短信" },
                { "Sale.0066", "/短信功能/订单申请审核/发余额不足短信" },
                { "Sale.0070", "/短信功能/销售出库单审核发短信" },
                { "Sale.0068", "/短信功能/调拨出库单审核发短信" },
                { "AlveNoModule.0001", "/短信功能/定时发送六和早报短信" },
                { "Butchery_ZiYuan.0017", "/功能报价类/副产品单电子磅接口" },
                { "Butchery_ZiYuan.0016", "/功能报价类/屠宰单电子磅接口" },
                { "Butchery_ZiYuan.0015","/功能报价类/过磅单电子磅接口"}
            };

        }

        /// <summary>
        /// 判断是否允许使用指定的功能
        /// </summary>
        /// <param name="features"></param>
        /// <returns></returns>
        internal bool FeaturesEnabled(IList<string> features) {
            // A null list means no restriction; an empty list also returns true.
            if (features == null) return true;
            foreach (var feature in features) {
                if (!this.FeatureEnabled(feature)) return false;
            }
            return true;
        }

        /// <summary>
        /// 详细的人数和站点数描述
        /// </summary>
        public string SiteNumberInfo {
            get; set;
        }

        /// <summary>
        /// 判断是否允许使用指定的功能
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        internal bool FeatureEnabled(string feature) {
            if (NoFolderControl) {
                // With folder control off, any feature known to the plugin manager is allowed, and
                // unknown names are refused.
                return PluginManager.Current.GlobalFetureResources.ContainsKey(feature);
            } else if (this.Menu == null && PluginFeatureResource.MatchName(feature)) {
                if (mOldFeatureMapping.ContainsKey(feature)) {
                    // A mapped old name is allowed only if its folder path is in the enabled list.
                    return this.mEnableFeatureNames.Contains(mOldFeatureMapping[feature]);
                } else {
                    return true; // 找不到对应关系的就默认是有授权的
                }
            }


            // Otherwise the name must be both licensed and a known global feature.
            return this.mEnableFeatureNames.Contains(feature) && PluginManager.Current.GlobalFetureResources.ContainsKey(feature);
        }

        bool mj;
        /// <summary>
        /// 没有目录授权控制
        /// </summary>
        internal bool NoFolderControl {
            get { return mj; }
            set { mj = value; }
        }

        bool mk;
        /// <summary>
        /// 没有接口授权控制
        /// </summary>
        internal bool NoDeviceControl {
            get { return mk; }
            set { mk = value; }
        }

        /// <summary>
        /// 授权的功能夹列表
        /// </summary>
        internal List<string> EnableFeatureNames {
            get {
                return this.mEnableFeatureNames;
            }
        }

        /// <summary>
        /// 授权的设备列表
        /// </summary>
        internal List<string> EnableDevices {
            get {
                return this.mEnableDevices;
            }
        }

        /// <summary>
        /// 设备是否已经授权
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        internal bool DeviceEnable(string device) {
            if (NoDeviceControl) {
                return true;
            } else if (string.IsNullOrEmpty(device)) {
                return true;
            }
            // Uses List<string>.Contains with the default comparer, which is an exact,
            // case-sensitive match.
            return this.mEnableDevices.Contains(device);
        }
    }
}
