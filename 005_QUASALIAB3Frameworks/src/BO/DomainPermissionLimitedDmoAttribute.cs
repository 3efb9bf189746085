/*
 * Marks a class as limited by domain permission by naming a foreign-key property on that class
 * (SelfKey) and the type that key refers to (JoinedType). Both are set once in the constructor and
 * exposed read-only.
 */
using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DataDictionary;
using QUASALIA.B3Frameworks.BO;
namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 受领域权限限制的Dmo
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class DomainPermissionLimitedDmoAttribute:Attribute
    {
        private string mSelfKey;

        private Type mJoinedType;
        /// <summary>
        /// 外键字段
        /// </summary>
        public string SelfKey
        {
            get { return mSelfKey; }
        }
        /// <summary>
        /// 参照类型
        /// </summary>
        public Type JoinedType
        {
            get { return mJoinedType; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="selfKey">外键字段</param>
        /// <param name="joinedType">参照类型</param>
        public DomainPermissionLimitedDmoAttribute(string selfKey, Type joinedType)
        {
            // Neither argument is checked: a misspelled key name or a null type is kept as given.
            // AllowMultiple permits several such pairs on one class, and Inherited lets subclasses
            // see them.
            this.mSelfKey = selfKey;
            this.mJoinedType = joinedType;
        }
    }
}
