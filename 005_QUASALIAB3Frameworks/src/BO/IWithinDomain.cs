/*
 * Exposes a nullable Domain_ID, so an object may belong to no domain.
 */
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 板块接口
    /// </summary>
    public interface IWithinDomain
    {
        long? Domain_ID { get;set;}
    }
}
