/*
 * Abstract serializable base for domain-level singleton objects; adds only a protected constructor
 * to SingletonDmo.
 */
using Forks.EnterpriseServices.DomainObjects2;
using System;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 业务域级单对象基类。
    /// </summary>
    [Serializable]
    public abstract class DomainSingletonDmo : SingletonDmo
    {
        protected DomainSingletonDmo()
        {
        }
    }
}
