/*
 * Empty marker for classes or properties left out of unified configuration, usable once per target
 * and inherited by subclasses.
 */
using System;

namespace QUASALIA.B3Frameworks.Attributes
{
    /// <summary>
    /// 标识在统一配置中忽略的类或属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class UnitedConfigIgnoredAttribute : Attribute
    {
        public UnitedConfigIgnoredAttribute()
        {

        }
    }
}
