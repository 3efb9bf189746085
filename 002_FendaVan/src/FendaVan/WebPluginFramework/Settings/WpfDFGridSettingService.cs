/*
 * Stores a grid settings string per user and page url as a DFGridSetting row keyed by the internal
 * user's ID and the url.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System;
using FendaVan.WebControls2.DataGrids;

namespace FendaVan.WebPluginFramework.Settings
{
    internal class WpfDFGridSettingService : IDFGridSettingService
    {
        public string LoadSetting(string url)
        {
            // A null url returns null without opening a session; a missing row also gives null.
            if (url == null) return null;
            using (IDmoSessionWithTransaction session = Dmo.NewSession(SessionBehaviors.None, System.Data.IsolationLevel.ReadCommitted))
            {
                PropertyHash key = new PropertyHash(2);
                key.Add("UserID", Wpf.UsersCache.InternalUser.ID);
                key.Add("Url", url);
                DmoIdentity id = new DmoIdentity(typeof(DFGridSetting), key);
                DFGridSetting setting = (DFGridSetting)session.Load(id);
                session.Commit();
                if (setting == null) return null;
                return setting.Setting;
            }
        }

        public void SaveSetting(string url, string setting)
        {
            Forks.Utils.PCheck.Assert(!String.IsNullOrEmpty(url));
            
            using (IDmoSessionWithTransaction session = Dmo.NewSession(SessionBehaviors.None, System.Data.IsolationLevel.ReadCommitted))
            {
                DFGridSetting gridSetting = new DFGridSetting();
                gridSetting.UserID = Wpf.UsersCache.InternalUser.ID;
                gridSetting.Url = url;
                gridSetting.Setting = setting;
                // Any previous row for this user and url is deleted first. When the new setting is
                // null or empty nothing is added, so saving an empty value clears the stored
                // setting.
                session.Delete(gridSetting);
                if (!String.IsNullOrEmpty(setting))
                    session.AddNew(gridSetting);
                session.Commit();
            }
        }
    }
}
