/*
 * Declares contracts for authenticating from a shared context dictionary and for deciding, at a
 * given time, whether an online user is removed.
 */
using System;
using System.Collections.Generic;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.Auth
{
    public interface IAuthPlugin
    { 
        void Auth(IDictionary<string, object> context);
    }

    internal interface IOnlineUserShouldRemove
    {
        bool ShouldRemove(WpfUser user, DateTime now);
    }
}
