/*
 * Answers feature and device availability questions by handing them to the license folder control
 * in LicenseMan, and keeps a static set of in-code feature names that is checked by simple
 * membership. GetEnabledFunctionGroups prunes a function-group tree against a FolderControl passed
 * in by the caller. It returns copies of the surviving groups that hold only their enabled
 * functions. The inner-feature set and the customer-service ID are static, so every caller in the
 * process shares them.
 */
using System;
using System.Collections.Generic;
using Forks.Utils;
using FendaVan.WebPluginFramework.License;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// Feature工具类
    /// </summary>
    public class FeatureUtil
    {
        //客服ID
        internal static long mCustomerServiceID;

        /// <summary>
        /// 内部功能，指代码内加入的(对外未加密的)功能
        /// </summary>
        public static HashSet<string> InnerFeatures { get { return mInnerFeatures; } }

        /// <summary>
        /// 判断是否拥有内部功能
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public static bool HasInnerFeature(string feature)
        {
            // Membership uses the set's default string comparer, so matching is ordinal and
            // case-sensitive: "Sales" and "sales" are different features.
            return mInnerFeatures.Contains(feature);
        }

        /// <summary>
        /// The set starts empty, and nothing in this class adds to it. InnerFeatures returns this
        /// same instance rather than a copy, so entries added through that property are what
        /// HasInnerFeature sees.
        /// </summary>
        private static HashSet<string> mInnerFeatures = new HashSet<string>();

        /// <summary>
        /// 客服ID
        /// </summary>
        public static long CustomerServiceID { get { return mCustomerServiceID; } }

        //主系统客服ID
        public static long MainSystemCustomerServiceID { get { return BLExports.GetCustomerServiceID.MainSystem; } }

        /// <summary>
        /// 功能是否可用
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public static bool Enabled(string feature)
        {
            // Goes through the global LicenseMan.FolderControl, unlike GetEnabledFunctionGroups,
            // which checks against the control it is given.
            return LicenseMan.FolderControl.FeatureEnabled(feature);
        }

        /// <summary>
        /// 设备是否启用
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool DeviceEnabled(string device)
        {
            return LicenseMan.FolderControl.DeviceEnable(device);
        }

        /// <summary>
        /// 判断一系列功能是否启用
        /// </summary>
        /// <param name="features"></param>
        /// <returns></returns>
        public static bool FeaturesEnabled(IList<string> features)
        {
            return LicenseMan.FolderControl.FeaturesEnabled(features);
        }

        internal static void CheckRequires(List<string> features)
        {
        }

        /// <summary>
        /// 检查FuntionGroups的内容，去除没有启用功能对应的模块。注意Features有多个时，只要第一个启用了就可以。
        /// </summary>
        /// <param name="allGroups"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        internal static IList<FunctionGroup> GetEnabledFunctionGroups(IList<FunctionGroup> allGroups, FolderControl control)
        {
            // With no folder control the caller's own list comes back unfiltered and uncopied, so
            // the result may be the same object that was passed in.
            if (control.NoFolderControl) return allGroups;
            List<FunctionGroup> retvalue = new List<FunctionGroup>();
            foreach (FunctionGroup group in allGroups)
            {
                // A group whose own features fail is dropped together with all its functions,
                // without testing them one by one.
                if (!control.FeaturesEnabled(group.Features)) continue;
                // Builds a fresh group so the source group's Functions are never changed; only the
                // enabled functions are added to this copy.
                FunctionGroup newGroup = new FunctionGroup() { Name = group.Name, Features = group.Features };
                foreach (Function func in group.Functions)
                {
                    if (!control.FeaturesEnabled(func.Features)) continue;
                    newGroup.Functions.Add(func);
                }

                // A group left with no enabled function is omitted. For example, a group of three
                // functions where none pass yields nothing, and one where a single function passes
                // yields a one-function group.
                if (newGroup.Functions.Count > 0) retvalue.Add(newGroup);
            }

            return retvalue;
        }

    }
}
