namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 板块权限限制接口
    /// 用于保存对象时对当前登录用户的授权板块进行的检查
    /// </summary>
    public interface IDomainPermissionLimit
    {
        /// <summary>
        /// Domain value checked against the current user's authorized domains when saving.
        /// </summary>
        long DomainPermission { get;}
    }
}
