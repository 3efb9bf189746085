using QUASALIA.B3Frameworks.BO; 

namespace QUASALIA.B3Frameworks.BL
{
    /// <summary>
    /// 组织机构树形类BL
    /// </summary>
    /// <typeparam name="TDmo"></typeparam>
    public abstract class OrganizationTreeBaseInfoBL< TDmo > : DomainTreeBaseInfoBL<TDmo>
        where TDmo : OrganizationTreeBaseInfo, new()
    {
        /// <summary>
        /// 构建对象
        /// </summary>
        protected OrganizationTreeBaseInfoBL()
            : base()
        {
        }
    }
}
