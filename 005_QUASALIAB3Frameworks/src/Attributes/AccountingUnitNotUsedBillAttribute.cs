using System;

namespace QUASALIA.B3Frameworks.Attributes
{
    /// <summary>
    /// 会计单位完成标志，这个dmo不被记录在会计单位进度类里面
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class AccountingUnitNotUsedBillAttribute : Attribute
    {
    }
}
