/*
 * Runs business logic as a chosen user. Each constructor resolves the user and their domain user
 * and rejects missing or stopped users; it then saves BLContext.Current and installs itself in its
 * place, and Dispose puts the saved context back. Code inside the using block sees this scope's
 * User and a DomainContext built for that domain user, while ClientIP and ClientSoftware are read
 * and written on the saved context. Scopes nest only if disposed in reverse order of creation.
 */
using System;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BL;
using Forks.Utils;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Quasalia.Hippo;
using System.Data.Common;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks
{
    /// <summary>
    /// 本类用来模拟用户操作
    /// 使用时应做以下操作
    /// using(new SpecialDomainUserBLScope(DomainUserName));
    /// </summary>
    public sealed class SpecialDomainUserBLScope : IDomainUserBLScope, IBLContext, IDisposable
    {
        /// <summary>
        /// 包括IP
        /// 等等
        /// </summary>
        private IBLContext mContext;
        /// <summary>
        /// 用户名等信息
        /// </summary>
        private WpfUser mUser;
        /// <summary>
        /// Built here rather than taken from the ambient context, with its domain user set
        /// directly.
        /// </summary>
        private DomainContext mDomainContext;

        /// <summary>
        /// 构造函数，通过用户信息
        /// </summary>
        /// <param name="username"></param>
        public SpecialDomainUserBLScope(string username)
        {
            //获取用户Bl
            var ubl = BIFactory.Create<IUserBL>();
            //通过用户名获取用户
            WpfUser user = ubl.Get(username);
            // Both checks run before BLContext.Current is touched, so a rejected user leaves the
            // context unchanged.
            if (user==null)
            {
                throw new Exception(string.Format("用户{0}在系统中不存在", username));
            }
            if (user.Stopped)
            {
                throw new Exception(string.Format("用户{0}已停用", username));
            }
            mUser = user;
            // The name constructor always uses the user's default domain user.
            long domainUserID = DomainContext.GetUserDefaultDomainUserID(user);
            DomainUser domainUser = DomainUserBL.Instance.GetCachedUser(domainUserID);
            //赋值
            mDomainContext = new DomainContext();
            mDomainContext.mDomainUser = domainUser;

            //处理数据
            mContext = BLContext.Current;
            // The previous context must be saved before the swap, since Dispose restores exactly
            // this value.
            BLContext.Current = this;

            PCheck.IsNotNull(mContext);
            PCheck.IsNotNull(mUser);
        }

        public SpecialDomainUserBLScope(long domainUserID)
        {
            DomainUser domainUser = DomainUserBL.Instance.GetCachedUser(domainUserID);
            mDomainContext = new DomainContext();
            mDomainContext.mDomainUser = domainUser;
            var ubl = BIFactory.Create<IUserBL>();
            // Here the domain user comes first and the login user is found from its User_ID.
            WpfUser user = ubl.GetByID(domainUser.User_ID);
            if (user == null)
            {
                throw new Exception("用户在系统中不存在");
            }
            if (user.Stopped)
            {
                throw new Exception(string.Format("用户{0}已停用", user.Name));
            }
            mUser = user;
            mContext = BLContext.Current;
            BLContext.Current = this;
        }

        /// <summary>
        /// 获取用户
        /// </summary>
        public WpfUser User
        {
            get { return mUser; }
            // Assignments are ignored; User stays the user found by the constructor.
            set { }
        }
        #region 分步获取
        /// <summary>
        /// 获取或设置客户端IP
        /// </summary>
        public string ClientIP
        {
            get
            {
                // Passes through to the saved context, so changes made inside the scope remain
                // after Dispose.
                return mContext.ClientIP;
            }
            set
            {
                mContext.ClientIP = value;
            }
        }

        /// <summary>
        /// 获取或设置当前程序信息
        /// </summary>
        public string ClientSoftware
        {
            get
            {
                return mContext.ClientSoftware;
            }
            set
            {
                mContext.ClientSoftware = value;
            }
        }
        #endregion
        /// <summary>
        /// 恢复原先的BLContext
        /// </summary>
        public void Dispose()
        {
            BLContext.Current = mContext;
        }

        /// <summary>
        /// 获取域环境，即域的构成
        /// </summary>
        public DomainContext DomainContext
        {
            get { return mDomainContext; }
        }
    }
}
