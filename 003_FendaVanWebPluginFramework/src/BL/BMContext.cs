/*
 * Per-call business context handed to methods and validators. It carries the calling user, a
 * free-form item dictionary and a database session that is opened only when Session is first read.
 * Commit and Dispose act only if that session exists, so a call that never touched the database
 * does no session work. ImpersonateInternalUser swaps BLContext.User for the internal user while
 * it lives and restores the previous user when disposed, which suits a using block.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;

namespace FendaVan.WebPluginFramework.BL
{
    internal sealed class BMContext : IBMContext
    {
        private readonly WpfUser mUser;
        private readonly Dictionary<string, Object> mItems = new Dictionary<string, Object>();
        private IDmoSessionWithTransaction mSession;

        public BMContext(WpfUser user)
        {
            this.mUser = user;
        }

        public IDmoSession Session
        {
            get
            {
                // Lazy creation: every later read returns the same session, so all work done
                // through one context shares that one session.
                if (mSession == null)
                {
                    TraceLog.NewLineRaw("BLContext", "NewSession");
                    mSession = Dmo.NewSession();
                }

                return mSession;
            }
        }

        public void Commit()
        {
            // Does nothing when Session was never read.
            if (mSession != null)
            {
                TraceLog.NewLineRaw("BLContext", "Commit");
                mSession.Commit();
            }
        }

        public void Dispose()
        {
            // Like Commit, this is skipped when no session was ever opened.
            if (mSession != null)
            {
                TraceLog.NewLineRaw("BLContext", "Dispose");
                mSession.Dispose();
            }
        }

        public WpfUser User
        {
            get { return this.mUser; }
        }

        public DateTime Now
        {
            get { return DateTimeService.Now; }
        }

        public DateTime Today
        {
            get { return DateTimeService.Today; }
        }

        public IDictionary<string, object> Items 
        { 
            get {return this.mItems;} 
        }
    }

    /// <summary>
    /// 在using语句的scope之中，BLContext.User被设置为内部用户
    /// </summary>
    public sealed class ImpersonateInternalUser : IDisposable
    {
        private readonly WpfUser UserBefore;

        public ImpersonateInternalUser()
        {
            // The previous user is captured before the swap so that Dispose can restore it. Nested
            // scopes unwind correctly when they are disposed in reverse order.
            this.UserBefore = BLContext.User;
            BLContext.User = Wpf.UsersCache.InternalUser;
        }

        public void Dispose()
        {
            BLContext.User = UserBefore;
        }
    }
}
