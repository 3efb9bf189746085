using System;
using Forks.EnterpriseServices.DomainObjects2;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 单例模式
    /// </summary>
    [Serializable]
    [KeyField("ID", default(KeyGenType))]
    public abstract class SingletonDmo:Entity
    {
    }
}
