/*
 * Marks a business-object class with a data-kind string, read back through DataKind; it applies to
 * classes only, once per class, and is not passed to subclasses.
 */
using System;
using System.Diagnostics;

namespace QUASALIA.B3Frameworks.Attributes
{

    /// <summary>
    /// 标识哪些BO是数据种类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class BOTypeDataKindAttribute : System.Attribute
    {
        /// <summary>
        /// 获取数据种类
        /// </summary>
        public string DataKind
        {
            get
            {
                return mDataKind;
            }
        }

        string mDataKind;

        /// <summary>
        /// 构造对象
        /// </summary>
        /// <param name="dataKind">数据种类</param>
        [DebuggerStepThrough]
        public BOTypeDataKindAttribute(string dataKind)
        {
            // Stored as given; null or empty text is not rejected.
            mDataKind = dataKind;
        }
    }

}
