namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// A bill that belongs to an accounting unit.
    /// </summary>
    public interface IAccountingUnitBill : IWithinAccountingUnit
    {
    }
}
