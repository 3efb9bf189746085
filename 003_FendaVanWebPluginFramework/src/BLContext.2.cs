/*
 * Static facade over a per-thread IBLContext. Current holds the context for the calling thread,
 * and the user, client IP and client software properties read through SafeCurrent, which fails via
 * PCheck when no context has been set on that thread. Now and Today come from DateTimeService and
 * need no context.
 */
using System;
using Forks.Utils;
using System.Web;

namespace FendaVan.WebPluginFramework
{
    public static class BLContext
    {
        /// <summary>
        /// Because the field is ThreadStatic, each thread starts with null and sees only the
        /// context it assigned itself.
        /// </summary>
        [ThreadStatic]
        private static IBLContext mCurrent;

        public static WpfUser User
        {
            get { return SafeCurrent.User; }
            set { Current.User = value; }
        }

        public static DateTime Now
        {
            get { return DateTimeService.Now; }
        }

        public static DateTime Today
        {
            get { return DateTimeService.Today; }
        }

        public static string ClientIP
        {
            get { return SafeCurrent.ClientIP; }
            set { SafeCurrent.ClientIP = value; }
        }

        private static IBLContext SafeCurrent
        {
            get
            {
                PCheck.IsNotNull(Current);
                return Current;
            }
        }

        public static string ClientSoftware
        {
            get { return SafeCurrent.ClientSoftware; }
            set { SafeCurrent.ClientSoftware = value; }
        }

        public static IBLContext Current
        {
            get { return mCurrent; }
            set { mCurrent = value; }
        }
    }
}
