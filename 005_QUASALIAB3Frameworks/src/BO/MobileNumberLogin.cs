using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using Forks.Utils;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 手机认证
    /// </summary>
    [BOClass]
    [KeyField("MobileNumber", KeyGenType.None)]
    public class MobileNumberLogin
    {
        /// <summary>
        /// 员工的ID
        /// </summary>
        [DbColumn(Unique=true)]
        public long User_ID { get; set; }

        /// <summary>
        /// 用户名称，非数据库字段
        /// </summary>
        [Join("User_ID", "ID"), ReferenceTo(typeof(WpfUser), "Name")]
        public string User_Name { get; set; }

        /// <summary>
        /// 手机号
        /// </summary>
        [DbColumn(AllowNull = false)]
        public string MobileNumber { get; set; }

    }
}
