/*
 * Answers configuration lookups by name through the indexer. Some names return fixed values, and
 * others read the global profile or the application settings. The profile is fetched anew through
 * IUserProfileBL on every property read, with no caching, so a profile change shows on the next
 * lookup. Any name outside the switch throws, so each key a caller asks for must be listed there.
 */
using System;

using System.Configuration;

using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils;
using Forks.Utils.Configuration;

namespace FendaVan.WebPluginFramework.Settings
{
    internal sealed class WpfConfig : IConfig
    {
        /// <summary>
        /// Loads the profile stored for the plugin named "System" and casts it to GlobalProfile.
        /// Callers treat a null result as no profile and fall back to a fixed default.
        /// </summary>
        private static GlobalProfile GetGlobalProfile()
        {
            var mgr = BIFactory.Create<IUserProfileBL>();
            return (GlobalProfile)mgr.Get(PluginManager.Current.FindByName("System"));
        }
        /// <summary>
        /// Clamps the profile's page size to MaxPageSize, so a PageSize of 500 with a MaxPageSize
        /// of 200 gives 200. A page size of 0 or below gives null instead of a number.
        /// </summary>
        private static Object DFDataGrid_PageSize
        {
            get
            {
                var profile = GetGlobalProfile();
                if (profile == null)
                    return null;
                var maxPageSize = profile.MaxPageSize.Value;
                var pageSize = profile.PageSize;
                if (pageSize > maxPageSize)
                {
                    pageSize = maxPageSize;
                }
                return pageSize <= 0 ? null : (object)pageSize;
            }
        }

        private static Object DropListSmartOrder
        {
            get
            {
                var profile = GetGlobalProfile();
                if (profile == null)
                    return true;
                return profile.DropListSmartOrder;
            }
        }

        private static Object DefaultShowFavorite
        {
            get
            {
                var profile = GetGlobalProfile();
                if (profile == null)
                    return false;
                return profile.DefaultShowFavorite;
            }
        }

        /// <summary>
        /// With no current BLContext user, detailed errors are always shown. With a user but no
        /// profile, they are hidden.
        /// </summary>
        private static bool ShowDetailedError
        {
            get
            {
                if (BLContext.User == null)
                {
                    return true;
                }
                var profile = GetGlobalProfile();
                if (profile == null)
                    return false;
                return profile.ShowDetailedError;
            }
        }

        public object this[string name]
        {
            get
            {
                switch (name)
                {
                    case "WebControlsJsPath":
                        return "Script/WebControls.js";
                    case "SqlUtilCommandTimeOut":
                    case "SQLite_ExecTimeout":
                    case "OleDbSqlUtilCommandTimeOut":
                        return 10000;
                    case "ShowDetailedError":
                        return ShowDetailedError;
                    case "DFDataGrid_PageSize":
                        return DFDataGrid_PageSize;
                    // bool.Parse requires the DisableFirmName app setting to read true or false,
                    // ignoring case.
                    case "DisableFirmName":
                        return bool.Parse(ConfigurationManager.AppSettings["DisableFirmName"]);
                    case "DropListSmartOrder":
                        return DropListSmartOrder;
                    case "DefaultShowFavorite":
                        return DefaultShowFavorite;
                    case "DomainID":
                        return "0";
                    case "AppName":
                        return Wpf.Settings.ApplicationName;
                    default:
                        throw new WpfException(name + "没有在配置中心中配置");
                }
            }
        }
    }
}
