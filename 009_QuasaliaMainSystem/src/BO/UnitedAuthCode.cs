/*
 * Holds one authorization code per URL and username pair, which together form the key. The code
 * must be unique and non-null, and URLs may run to 1024 characters.
 */
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;

namespace Quasalia.MainSystem.BO
{
    [BOClass]
    [KeyField("Url")]
    [KeyField("Username")]
    public class UnitedAuthCode
    {
        [DbColumn(AllowNull=false,Length=1024)]
        public string Url { get; set; }
        [DbColumn(AllowNull=false)]
        public string Username { get; set; }
        /// <summary>
        /// 授权码
        /// </summary>
        [DbColumn(AllowNull = false, Unique = true)]
        public string Code { get; set; }
    }
}
