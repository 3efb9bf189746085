/*
 * Event data that carries the WpfUser signing out through a settable User property.
 */
using System;
using FendaVan.WebPluginFramework;
namespace Quasalia.MainSystem.Auth
{
    class UserSignOutEventArgs : EventArgs
    {
        WpfUser mUser;
        public WpfUser User
        {
            get { return mUser; }
            set { mUser = value; }
        }
    }
}
