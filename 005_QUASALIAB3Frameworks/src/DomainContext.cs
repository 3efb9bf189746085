/*
 * Resolves which domain (板块) and domain user the current call runs under, and which subsystem that
 * domain shows. Current looks in three places in turn: a BL scope that carries a context, then the
 * per-request HttpContext.Items cache, then a static map from the signed-in user's UserTag to the
 * chosen DomainUser ID. When the map has no entry, GetUserDefaultDomainUserID fills it by querying
 * the database and preferring the domain named in the "CurrentDomain" cookie. SwitchDomain checks
 * that the user belongs to the target domain, then updates that map and the cookie. CurrentSystem
 * and IsDomainManager are worked out on first read and then kept on the instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using QUASALIA.B3Frameworks.BL;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;
using System.Web;
using QUASALIA.B3System;
using FendaVan.WebPluginFramework.Security;

namespace QUASALIA.B3Frameworks
{
    public class DomainContext
    {
        /// <summary>
        /// Only Current assigns this field. Current caches the whole context per request, so this
        /// user object is shared by every caller in that request.
        /// </summary>
        internal DomainUser mDomainUser;

        /// <summary>
        /// 板块对应的用户对象，建议不用该对象，这样可以避免产生兼容性问题
        /// </summary>
        public DomainUser DomainUser { get { return mDomainUser; } }

        public long ID
        {
            get
            {
                return mDomainUser.Domain_ID.Value;
            }
        }

        public string Name
        {
            get
            {
                return mDomainUser.Domain_Name;
            }
        }

        private bool? mIsDomainManager = null;
        public bool IsDomainManager
        {
            get
            {
                // The manager check runs at most once for each instance. Because Current reuses
                // one instance per request, this means at most once per request.
                if (!mIsDomainManager.HasValue)
                    mIsDomainManager = Utils.DomainUserUtil.IsDomainManager(mDomainUser);
                return mIsDomainManager.Value;
            }
        }

        private SubSystem mCurrentSystem;
        /// <summary>
        /// 获取当前板块的系统
        /// </summary>
        public SubSystem CurrentSystem
        {
            get
            {
                // The subsystem is chosen lazily on first read, and the same answer is kept for as
                // long as this instance lives.
                if (mCurrentSystem == null)
                {
                    mCurrentSystem = QueryCurrentSystem();
                }
                return mCurrentSystem;
            }
        }

        /// <summary>
        /// 获取当前板块对应的所有的子系统列表
        /// </summary>
        /// <returns></returns>
        public IList<SubSystem> GetUsingSubSystemList()
        {
            Domain domain = BIFactory.Create<IDomainBL>().Load(ID);
            // A null UsingSystemNames is treated as an empty string, so a domain with no
            // configured systems still gets a list.
            string[] usingSystemNameList = (domain.UsingSystemNames ?? "").ESplit();
            // DEBUGSYSTEM is always added, even when the domain does not name it. The result keeps
            // the order of SubSystem.SubSystemList.
            return SubSystem.SubSystemList.Where(item => usingSystemNameList.Contains(item.Name) || item.Name == SubSystem.DEBUGSYSTEM.Name).ToList();
        }

        private SubSystem QueryCurrentSystem()
        {
            //这里不能调用缓存的版本，不然可能要扫描整个程序集
            List<SubSystem> supportSystemList = GetUsingSubSystemList().ToList();

            if (supportSystemList.Count == 1) return supportSystemList[0];
            if (supportSystemList.Count == 0) return SubSystem.DEFAULTSYSTEM;
            // This point is reached only with two or more systems, and only here is
            // HttpContext.Current needed. The "SubSystem" query-string value picks an exact name
            // match.
            var subSystem = HttpContext.Current.Request.QueryString["SubSystem"];
            SubSystem currentSubSystem = supportSystemList.FirstOrDefault(item => item.Name == subSystem);
            if (currentSubSystem != null) return currentSubSystem;
            // Example: the list is [A, DEFAULT, DEBUG] and the query string names no listed
            // system, so DEFAULTSYSTEM wins. For [A, DEBUG], the method falls through and returns
            // A.
            if (supportSystemList.Any(item => item.Name == SubSystem.DEFAULTSYSTEM.Name)) return SubSystem.DEFAULTSYSTEM;
            return supportSystemList[0];
        }

        public static DomainContext Current
        {
            get
            {
                // A BL scope that exposes a DomainContext takes precedence over the request cache
                // and the cookie or map lookup.
                IDomainUserBLScope scope = BLContext.Current as IDomainUserBLScope;
                if (scope != null)
                    return scope.DomainContext;
                var ct = HttpContext.Current;
                string KEY = "DomainContext";
                // Within one request only the first call builds a context; later calls return the
                // instance stored at the end of this getter.
                if (ct != null && ct.Items.Contains(KEY))
                    return ct.Items[KEY] as DomainContext;
                DomainContext result2 = new DomainContext();

                var user = FendaVan.WebPluginFramework.BLContext.User;
                // The static map is shared across requests and threads. The database query runs
                // only the first time a UserTag is seen, or after its entry has been removed.
                long domainUserID = mOnlineUserSelectedDomainUserID.GetOrAdd(user.UserTag, none => DomainContext.GetUserDefaultDomainUserID(user));
                DomainUser cachedDomainUser = DomainUserBL.Instance.GetCachedUser(domainUserID);
                // When the cached user cannot be found, the entry is dropped so the next request
                // re-runs the default query instead of reusing the stale ID. The context returned
                // by this call still holds the null result.
                if (cachedDomainUser == null)
                {
                    mOnlineUserSelectedDomainUserID.TryRemove(user.UserTag, out domainUserID);
                }
                result2.mDomainUser = cachedDomainUser;
                if (ct != null)
                    ct.Items[KEY] = result2;
                return result2;
            }
        }

        /// <summary>
        /// Maps the signed-in user's UserTag to the DomainUser ID they are working as. It lives for
        /// the whole process and is changed only by Current and SwitchDomain.
        /// </summary>
        private static ConcurrentDictionary<Guid, long> mOnlineUserSelectedDomainUserID = new ConcurrentDictionary<Guid, long>();

        internal static long GetUserDefaultDomainUserID(WpfUser user)
        {
            // Picks one DomainUser row for the user, where both the domain user and its domain are
            // not stopped. The "CurrentDomain" cookie decides which row comes first, and
            // DomainUser ID breaks ties.
            JoinAlias du = new JoinAlias(typeof(DomainUser));
            DQueryDom q = new DQueryDom(du);
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ(DomainUser.StoppedProperty, false));
            JoinAlias d = new JoinAlias(typeof(Domain));
            q.From.AddJoin(JoinType.InnerJoin, new DQDmoSource(d), DQCondition.EQ(d, Domain.IDProperty, du, DomainUser.Domain_IDProperty));
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ(d, Domain.StoppedProperty, false));

            q.Columns.Add(DQSelectColumn.Field(DomainUser.IDProperty));
            q.Range = SelectRange.Top(1);
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ(DomainUser.User_IDProperty, user.ID));

            if (HttpContext.Current != null)
            {
                //主动切换板块
                var cookie = HttpContext.Current.Request.Cookies["CurrentDomain"];
                if (cookie != null)
                {
                    // long.Parse throws if the cookie value is not a number.
                    var domainID = long.Parse(cookie.Value);
                    // A CASE expression maps rows in the cookie's domain to 0 and all other rows
                    // to 1, so a membership in that domain sorts ahead of the others.
                    q.OrderBy.Expressions.Add(DQOrderByExpression.Create(DQExpression.SimpleCase(
                        DQExpression.Field(DomainUser.Domain_IDProperty),
                        DQExpression.Value(domainID),
                        DQExpression.ConstValue(0),//存在，不管板块状态
                        DQExpression.ConstValue(1)//不存在
                        ), false));
                }
            }

            q.OrderBy.Expressions.Add(DQOrderByExpression.Create(DomainUser.IDProperty));

            long? domainUserID = q.EExecuteScalar<long?>();
            // A user with no active membership in any active domain cannot get a context at all.
            if (!domainUserID.HasValue) throw new Exception("当前用户不在任何板块中,请联系管理员");
            return domainUserID.Value;
        }

        public static void SwitchDomain(long domainID)
        {
            var user = BLContext.User;
            DQueryDom q = new DQueryDom(new JoinAlias(typeof(DomainUser)));
            q.Columns.Add(DQSelectColumn.Field(DomainUser.IDProperty));
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ(DomainUser.User_IDProperty, BLContext.User.ID));
            ((DQGroupCondition)q.Where).Conditions.Add(DQCondition.EQ(DomainUser.Domain_IDProperty, domainID));
            q.Range = SelectRange.Top(1);

            long? newDomainUserID = q.EExecuteScalar<long?>();
            // Membership is checked with no stopped filter, so any DomainUser row for this user
            // and domain allows the switch.
            if (!newDomainUserID.HasValue) throw new Exception("您不能切换到该板块中，请联系该板块的管理员");


            // Calling Current first ensures the map holds an entry for this user. TryUpdate then
            // swaps the entry only if it still equals the current domain user's ID, so a
            // concurrent change made in between is not overwritten.
            DomainContext currentDomain = DomainContext.Current;
            mOnlineUserSelectedDomainUserID.TryUpdate(user.UserTag, newDomainUserID.Value, currentDomain.DomainUser.ID);

            var resp = HttpContext.Current.Response;
            // The cookie makes GetUserDefaultDomainUserID prefer the new domain whenever the map
            // entry is rebuilt.
            resp.SetCookie(new HttpCookie("CurrentDomain", domainID.ToString()));
        }

        public static void SwitchSubSystem(string subSystemName)
        {
            var resp = HttpContext.Current.Response;
            // Only a response cookie is written. Nothing in this class reads "CurrentSystem";
            // QueryCurrentSystem reads the "SubSystem" query-string value instead.
            resp.SetCookie(new HttpCookie("CurrentSystem", subSystemName));
        }

        /// <summary>
        /// 检验该板块是否存在有效的系统
        /// </summary>
        /// <returns></returns>
        public bool ExistsSubSystem()
        {
            // Reports true when at least one registered subsystem is marked as in use by this
            // domain.
            var domain = BIFactory.Create<IDomainBL>().LoadMinDmo(ID);
            return SubSystem.SubSystemList.Any(item => domain.SystemIsUsing(item.Name));
        }
    }
}
