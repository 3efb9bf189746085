/*
 * Auth plugin that rejects every login with a WpfException once today's date is past the license
 * expiry; on the expiry day itself login still passes.
 */
using System;
using System.Collections.Generic;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.License;

namespace Quasalia.MainSystem.Auth
{
    sealed class UnitExpireAuth : IAuthPlugin
    {
        public void Auth(IDictionary<string, object> context)
        {
            var expire = LicenseMan.Info.Expire;
            if(DateTime.Today > expire)
            {
                throw new WpfException("[PAM] 您的授权已经过期！");
            }
        }
    }
}
