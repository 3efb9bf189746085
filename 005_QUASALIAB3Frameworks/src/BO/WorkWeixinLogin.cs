/*
 * Maps an enterprise chat user ID, which is the key, to a system user ID; the unique User_ID
 * column lets each system user hold at most one mapping.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using Forks.Utils;

namespace QUASALIA.B3Frameworks.BO
{
    [BOClass]
    [KeyField("WeChatEntUserID")]
    public class WorkWeixinLogin
    {
        [DbColumn(AllowNull = false)]
        public string WeChatEntUserID { get; set; }

        /// <summary>
        /// 员工的ID
        /// </summary>
        [DbColumn(Unique = true)]
        public long User_ID { get; set; }
    }
}
