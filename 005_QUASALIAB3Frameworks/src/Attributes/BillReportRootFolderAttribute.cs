/*
 * Resolves the report root folder for a class from a BillReportRootFolderAttribute on that class
 * or any base class. It falls back to the literal "billreports" when the type is null or carries
 * no such attribute. The generic overload passes typeof(T) to the Type overload, so both give the
 * same answer.
 */
using System;

namespace QUASALIA.B3Frameworks.Attributes
{
    /// <summary>
    /// 表单报表的路径
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class BillReportRootFolderAttribute : Attribute
    {
        private string mRootFolder;

        /// <summary>
        /// 初始化类<see cref="BillReportRootFolderAttribute"/>的新实例
        /// </summary>
        /// <param name="rootFolder">The root folder.</param>
        public BillReportRootFolderAttribute(string rootFolder)
        {
            mRootFolder = rootFolder;
        }

        /// <summary>
        /// Gets the root folder.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public static string GetRootFolder(Type type)
        {
            if (type == null)
            {
                return "billreports";
            }
            // Passing true also searches the inheritance chain, and because AllowMultiple is false
            // only the nearest declaration is returned, so attrs[0] is the most derived value.
            var attrs = type.GetCustomAttributes(typeof(BillReportRootFolderAttribute), true);
            if (attrs.Length == 0)
            {
                return "billreports";
            }
            var attr = attrs[0] as BillReportRootFolderAttribute;
            // A null given to the constructor comes back here as null, not as the "billreports"
            // default.
            return attr.mRootFolder;
        }

        /// <summary>
        /// 得到目标根路径
        /// </summary>
        /// <typeparam name="T">类类型</typeparam>
        /// <returns>根据类类配置的特性得到报表的根路径</returns>
        public static string GetRootFolder<T>()
        {
            return GetRootFolder(typeof(T));
        }
    }
}
