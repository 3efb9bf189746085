namespace QUASALIA.B3Frameworks.MoneyTemplate
{
    /// <summary>
    /// The kind of money that a unit price is (Money&lt;MoneyTemplate.单价&gt;); its precision is set per kind.
    /// </summary>
    public sealed class 单价
    {
    }
}
