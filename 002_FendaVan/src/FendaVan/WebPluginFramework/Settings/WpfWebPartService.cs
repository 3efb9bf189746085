/*
 * Loads and saves a web part layout string per user and page url, with reads going through
 * CacheManager. LoadConfig reads the WebPartConfig row keyed by user ID and url only when the
 * cache has no entry. SaveConfig replaces the row and then drops the cache entry, so the next load
 * reads the new value.
 */
using System;
using System.Collections.Generic;
using FendaVan.WebControls2.WebParts;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils.Caching;

namespace FendaVan.WebPluginFramework.Settings
{
    internal sealed class WpfWebPartService : IWebPartService
    {
        #region IWebPartService 成员

        public string LoadConfig(string url)
        {
            return CacheManager.GetOrSet(GetCacheKey(url), key => doLoadConfig(url));
        }

        private static string GetCacheKey(string url)
        {
            // The key joins this class's prefix, the user name and the url with underscores, as
            // "{prefix}_u1_/home.aspx"; the stored row is keyed by user ID instead.
            return string.Format("{0}_{1}_{2}", mPrefix, BLContext.User.Name, url);
        }

        private static string doLoadConfig(string url)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession(SessionBehaviors.None, System.Data.IsolationLevel.ReadCommitted))
            {
                PropertyHash key = new PropertyHash(2);
                key.Add("UserID", BLContext.User.ID);
                key.Add("Url", url);
                DmoIdentity id = new DmoIdentity(typeof(WebPartConfig), key);
                WebPartConfig setting = (WebPartConfig)session.Load(id);
                session.Commit();
                if (setting == null) return null;
                return setting.Config;
            }
        }

        public void SaveConfig(string url, string config)
        {
            Forks.Utils.PCheck.Assert(!String.IsNullOrEmpty(url));
            // Empty configs are rejected, whereas the grid setting service treats an empty value
            // as clearing the row.
            Forks.Utils.PCheck.Assert(!String.IsNullOrEmpty(config)); 
            doSaveConfig(url, config);
            // Removed after the write, so a load that follows cannot return the old cached config.
            CacheManager.Remove(GetCacheKey(url));
        }

        private static void doSaveConfig(string url, string config)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession(SessionBehaviors.None, System.Data.IsolationLevel.ReadCommitted))
            {
                WebPartConfig setting = new WebPartConfig();
                setting.UserID = BLContext.User.ID;
                setting.Url = url;
                setting.Config = config;
                // Deleting before adding replaces any existing row for this user and url.
                session.Delete(setting);
                session.AddNew(setting);
                session.Commit();
            }
        }
 

        #endregion

        /// <summary>
        /// Prefix shared by every key of this service, taken once when the class is initialized.
        /// </summary>
        private static readonly string mPrefix = CacheManager.NewPrefix();
 
    }
}
