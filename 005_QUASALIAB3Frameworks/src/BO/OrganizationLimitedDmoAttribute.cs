/*
 * Declares on a class a key and a related type that link it to permission-tree nodes. It may be
 * applied several times and is inherited by subclasses.
 */
using System;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 应用与用户的授权关系类型
    /// </summary>

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class OrganizationLimitedDmoAttribute : Attribute
    {
        private string mSelfKey;

        /// <summary>
        /// 应用与权限节点关系类型的关联键
        /// </summary>
        public string SelfKey
        {
            get { return mSelfKey; }
        }

        private Type mJoinedType;
        /// <summary>
        /// 应用与权限节点的关系类型
        /// </summary>
        public Type JoinedType
        {
            get { return mJoinedType; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="selfKey">与权限节点关系类型的关联键</param>
        /// <param name="joinedType">与权限节点关系类型</param>
        public OrganizationLimitedDmoAttribute(String selfKey, Type joinedType)
        {
            // Both values are fixed here, and the properties have no setters, so they cannot
            // change after construction.
            mSelfKey = selfKey;
            mJoinedType = joinedType;
        }
    }
}
