/*
 * Extends IWithinDomain with an optional accounting unit ID and its name.
 */
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 表示属于某一核算组织
    /// </summary>
    public interface IWithinAccountingUnit : IWithinDomain
    {
        long? AccountingUnit_ID { get; set; }
        string AccountingUnit_Name { get; set; }
    }
}
