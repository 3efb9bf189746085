using Forks.Utils;

namespace QUASALIA.B3ClientService.NamedValueTemplate
{
    /// <summary>
    /// Where a carcass is, in the order of its stages (TrunksIousOutInStoreRpc); values are stored.
    /// </summary>
    public sealed class 胴体状态
    {
        public static readonly NamedValue<胴体状态> 胴体称重 = new NamedValue<胴体状态>(0);
        public static readonly NamedValue<胴体状态> 入预冷库 = new NamedValue<胴体状态>(1);
        public static readonly NamedValue<胴体状态> 分割领用 = new NamedValue<胴体状态>(2);
        public static readonly NamedValue<胴体状态> 入销售库 = new NamedValue<胴体状态>(3);
        public static readonly NamedValue<胴体状态> 销售出库 = new NamedValue<胴体状态>(4);
    }
}
