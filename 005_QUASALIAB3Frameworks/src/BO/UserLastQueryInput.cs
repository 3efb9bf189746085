using System;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 用户输入的查询条件
    /// </summary>
    [Serializable]
    public class UserLastQueryInput : UserPageConfigBase
    {
    }
}
