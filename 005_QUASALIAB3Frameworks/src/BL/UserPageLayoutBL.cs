/*
 * Stores one layout JSON per user and page URL. RestoreDefault deletes the current user's saved
 * layout rows for a URL. Save builds a row for the current user and passes it to
 * AddUpdateOrInsert.
 */
using System;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.BL
{
    public class UserPageLayoutBL : BusinessClass, IUserPageLayoutBL
    {
        private static Lazy<IUserPageLayoutBL> mInstance = new Lazy<IUserPageLayoutBL>(() => BIFactory.Create<IUserPageLayoutBL>());
        public static IUserPageLayoutBL Instance
        {
            get
            {
                return mInstance.Value;
            }
        }

        public void RestoreDefault(string url)
        {
            var dq = new DQDeleteDom(typeof(UserPageLayout));
            // Scoped to the current user and this URL, so other pages and other users' layouts
            // stay untouched.
            dq.Where.Conditions.Add(DQCondition.EQ("User_ID", BLContext.User.ID));
            dq.Where.Conditions.Add(DQCondition.EQ("Url", url));
            Session.ExecuteNonQuery(dq);
        }

        public void Save(string url, string jsonConfig)
        {
            var userLayout = new UserPageLayout();
            userLayout.Url = url;
            userLayout.User_ID = BLContext.User.ID;
            userLayout.Json = jsonConfig;
            // The row is always built for the current user; a caller cannot save a layout for
            // anyone else.
            Session.AddUpdateOrInsert(userLayout);
        }
    }
}
