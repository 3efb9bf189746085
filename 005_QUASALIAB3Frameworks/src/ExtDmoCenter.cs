/*
 * Registry that maps a target type to the extension types declared for it.
 * ExtDmoClassAttribute.Scan fills it, and GetExtTypes reads it.
 */
using QUASALIA.B3Frameworks.BO;
using System;
using System.Collections.Generic;

namespace QUASALIA.B3Frameworks
{
    /// <summary>
    /// 扩展工厂类
    /// </summary>
    public class ExtDmoCenter
    {
        internal static Dictionary<Type, List<Type>> mDic = new Dictionary<Type, List<Type>>();

        /// <summary>
        /// 获取扩展类型
        /// </summary>
        /// <param name="baseType">扩展目标类型</param>
        /// <returns></returns>
        public static IList<Type> GetExtTypes(Type baseType)
        {
            List<Type> result;
            // When the type is registered, the stored list itself is returned; unregistered types
            // get a new empty list.
            if (mDic.TryGetValue(baseType, out result))
                return result;
            return new List<Type>(0);
        }

        internal static void Register(Type baseType, Type extType)
        {
            List<Type> list;
            if (!mDic.TryGetValue(baseType, out list))
            {
                list = new List<Type>();
                mDic.Add(baseType, list);
            }
            // Types are appended in registration order, and registering the same pair twice adds
            // it twice.
            list.Add(extType);
        }

    }
}
