using QUASALIA.B3Frameworks.BO; 

namespace QUASALIA.B3Frameworks.BL
{
    /// <summary>
    /// 组织机构类BL
    /// </summary>
    /// <typeparam name="TDmo">BO模型类</typeparam>
    public abstract class OrganizationBaseInfoBL<TDmo> : DomainBaseInfoBL<TDmo>
        where TDmo : OrganizationBaseInfo, new()
    {
        /// <summary>
        /// 可供继承的构造方法
        /// </summary>
        protected OrganizationBaseInfoBL()
            : base()
        {
        }
    }
}
