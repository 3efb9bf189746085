/*
 * Main-system personal settings, added to the framework's base user profile: the subsystem to open
 * after login, and whether the message list opens by itself when new messages are waiting.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework.Profiles;

namespace Quasalia.MainSystem.BO
{
    [Serializable]
    [DFClass]
    [LogicName("主系统个性设置")]
    public class UserProfile : UserProfileBase
    {
        [LogicName("登录后默认系统")]
        public string DefaultSystem
        {
            get
            {
                return this.mDefaultSystem;
            }
            set
            {
                this.mDefaultSystem = value;
            }
        }

        /// <summary>
        /// The column defaults to false, so a stored profile opens the message list automatically
        /// only after a user turns this on.
        /// </summary>
        [DbColumn(DefaultValue = false)]
        [LogicName("进入系统时有新消息自动打开消息列表")]
        public bool AutoOpenMessageList { get; set; }

        /// <summary>
        /// A profile that never sets DefaultSystem lands in "MainSystem" after login.
        /// </summary>
        private string mDefaultSystem = "MainSystem";
    }
}
