/*
 * Links a class to the business-logic type that serves it and resolves that link by reflection.
 * GetBLType returns the linked type. CreateBL finds it either from a class or from a short DMO
 * type ID resolved to a class, has BIFactory build it, and casts the result to the requested
 * interface.
 */
using System;

namespace QUASALIA.B3Frameworks.Attributes
{
    /// <summary>
    /// BL类型属性，标示业务类与业务逻辑类的对应关系
    /// </summary>
    public sealed class BLTypeAttribute : Attribute
    {
        private Type _BLType;
        /// <summary>
        /// 业务逻辑类型
        /// </summary>
        public Type BLType
        {
            get { return _BLType; }
            private set
            {
                _BLType = value;
            }
        }
        /// <summary>
        /// 构建对应类型
        /// </summary>
        /// <param name="blType"></param>
        public BLTypeAttribute(Type blType)
        {
            BLType = blType;
        }

        /// <summary>
        /// 获得对应类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Type GetBLType(Type type)
        {
            // Passing false skips base classes, so the attribute must sit on the exact type given;
            // a null type throws NullReferenceException here.
            object[] attributes = type.GetCustomAttributes(typeof(BLTypeAttribute), false);
            if (attributes.Length == 0) throw new Exception(String.Format("没有在对象{0}上标示出BL类型", type.FullName));
            // With no AttributeUsage declared, only one instance per target is allowed, so index 0
            // is the sole match.
            BLTypeAttribute attribute = (BLTypeAttribute)attributes[0];
            return attribute.BLType;
        }
        /// <summary>
        /// 通过dmo类型代码来创建对应的BL接口对象
        /// </summary>
        /// <typeparam name="TBLType">BL接口类型</typeparam>
        /// <param name="dmoTypeID">DmoTypeIDAttribute定义的value</param>
        /// <returns></returns>
        public static TBLType CreateBL<TBLType>(short dmoTypeID)
        {
            // Maps the numeric ID to its DMO class, then reuses the Type overload for lookup and
            // creation.
            Type type = Forks.EnterpriseServices.DomainObjects2.DmoTypeIDAttribute.ResolveID(dmoTypeID);
            return CreateBL<TBLType>(type);
        }
        /// <summary>
        /// 通过Dmo类型创建对应的接口对象
        /// </summary>
        /// <typeparam name="TBLType">BL 接口类型</typeparam>
        /// <param name="boType">DMO类型</param>
        /// <returns></returns>
        public static TBLType CreateBL<TBLType>(Type boType)
        {
            object[] attrs = boType.GetCustomAttributes(typeof(BLTypeAttribute), false);
            if (attrs.Length == 0)
                throw new Exception("没有在对象上标示出BL类型");
            BLTypeAttribute attr = (BLTypeAttribute)attrs[0];
            object bl = Forks.EnterpriseServices.BusinessInterfaces.BIFactory.Create(attr.BLType);
            // Throws InvalidCastException when the built object does not implement TBLType.
            return (TBLType)bl;
        }

    }
}
