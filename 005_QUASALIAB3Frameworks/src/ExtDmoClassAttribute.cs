/*
 * Attribute that marks a BO class as an extension of another type. Scan walks every type in
 * TypeUtil.AllBOInfoList and registers each one marked with this attribute in ExtDmoCenter under
 * its ExtTargetType. Scan should run once, because each run appends again.
 */
using System;
using System.Reflection;
using System.Linq;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks
{
    /// <summary>
    /// 用于声明Dmo类中的成员可以被扩展，同时给出扩展成员的类型
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ExtDmoClassAttribute : System.Attribute
    {
        private Type mExtTargetType;
		/// <summary>
		/// 扩展目标类型
		/// </summary>
		public Type ExtTargetType { get { return mExtTargetType; } }


		/// <summary>
		/// ExtDmoClassAttribute的构造方法
		/// </summary>
		/// <param name="extTargetType">扩展目标类型</param>
		public ExtDmoClassAttribute(Type extTargetType)
		{
			mExtTargetType = extTargetType;
		}

        public static void Scan()
        {
            foreach (var item in TypeUtil.AllBOInfoList)
            {
                Type type = item.Type;
                // Passing inherit false means only classes that declare the attribute themselves
                // are registered; subclasses of a marked class are not.
                object obj = type.GetCustomAttributes(typeof(ExtDmoClassAttribute), false).FirstOrDefault();
                if (obj != null)
                {
                    ExtDmoClassAttribute attr = (ExtDmoClassAttribute)obj;
                    ExtDmoCenter.Register(attr.ExtTargetType, type);
                }
            }
        }
	}
}
