/*
 * Ties an object to one organization through a settable Organization_ID.
 */
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 权限组织树限制
    /// </summary>
    public interface IOrganizationLimit
    {
        long Organization_ID { get;set;}
    }
}
