/*
 * Provides ways to run business logic as the built-in internal user. One is a standalone context.
 * Another temporarily swaps BLContext.User and restores it on dispose. A third puts a wrapper
 * context in place of BLContext.Current that reports a chosen user while forwarding client IP and
 * software to the previous context.
 */
using System;
using Forks.Utils;

namespace FendaVan.WebPluginFramework
{
    /// <summary>
    /// WPF内部接口可以使用的BL上下文。
    /// </summary>
    public sealed class WpfInternalBLContext : BLContextBase, IBLContext
    {
        public WpfInternalBLContext() { ClientSoftware = "Internal"; }

        public WpfUser User
        {
            // Always reports the cache's internal user; assignments are ignored.
            get { return Wpf.UsersCache.InternalUser; }
            set { }
        }
    }

    public sealed class WpfInternalUserScope : IDisposable
    {
        WpfUser mOriginalUser;


        /// <summary>
        /// The previous user is saved before switching, so scopes must be disposed in reverse order
        /// of creation to restore correctly.
        /// </summary>
        public WpfInternalUserScope()
        {
            mOriginalUser = BLContext.User;
            BLContext.User = Wpf.UsersCache.InternalUser;
        }


        public void Dispose()
        {
            BLContext.User = mOriginalUser;
        }
    }

    public sealed class WpfSpecialUserScope : IBLContext, IDisposable
    {
        IBLContext mContext;
        WpfUser mUser;


        /// <summary>
        /// Installs itself as the current context while the caller keeps the returned object.
        /// Dispose puts the saved context back, so nested scopes must be disposed innermost first.
        /// </summary>
        public WpfSpecialUserScope(WpfUser user)
        {
            mContext = BLContext.Current;
            mUser = user;

            BLContext.Current = this;

            PCheck.IsNotNull(mContext);
            PCheck.IsNotNull(mUser);
        }


        public WpfUser User
        {
            get { return mUser; }
            set { /* do not care */ }
        }


        /// <summary>
        /// Client IP and software pass through to the saved context, so writes here persist after
        /// Dispose.
        /// </summary>
        public string ClientIP
        {
            get { return mContext.ClientIP; }
            set { mContext.ClientIP = value; }
        }


        public string ClientSoftware
        {
            get { return mContext.ClientSoftware; }
            set { mContext.ClientSoftware = value; }
        }


        public void Dispose()
        {
            BLContext.Current = mContext;
        }
    }
}
