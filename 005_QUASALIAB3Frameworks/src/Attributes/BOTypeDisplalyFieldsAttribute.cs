/*
 * Marks a business-object class with its display field names; unlike the data-kind marker,
 * subclasses inherit it.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace QUASALIA.B3Frameworks.Attributes
{

    /// <summary>
    /// 标识BO的显示字段
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class BOTypeDisplalyFieldsAttribute : System.Attribute
    {
        /// <summary>
        /// 获取显示字段
        /// </summary>
        public IList<string> DisplayFields
        {
            get
            {
                // The stored array itself is exposed as an IList, so Add or Remove throw
                // NotSupportedException while index writes change it.
                return mDisplayFields;
            }
        }

        string[] mDisplayFields;

        /// <summary>
        /// 构造对象
        /// </summary>
        /// <param name="displayFields">显示字段</param>
        [DebuggerStepThrough]
        public BOTypeDisplalyFieldsAttribute(params string[] displayFields)
        {
            mDisplayFields = displayFields;
        }
    }
}
