/*
 * Serves both as the data-form formatter factory attribute and as the formatter it builds, showing
 * a numeric field value as a readable file size through FormatUtil.
 */
using System;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.Attributes
{
    /// <summary>
    /// 文件大小格式化显示属性
    /// </summary>
    public class DFFileSizeFormaterAttribute : DFFormatterFactoryAttributeBase, IDFDisplayFormater
    {
        /// <summary>
        /// 构建性的对象
        /// </summary>
        /// <returns></returns>
        protected override IDFDisplayFormater Create()
        {
            // Each Create call returns a fresh instance of this same class.
            return new DFFileSizeFormaterAttribute();
        }

        public string ToDisplay(object fieldValue)
        {
            if (fieldValue == null)
            {
                return string.Empty;
            }
            else
            {
                // Values beyond the int range make Convert.ToInt32 throw OverflowException, and
                // text is parsed as a number.
                int size = Convert.ToInt32(fieldValue);
                return FormatUtil.GetFriendlyFileSize(size);
            }
        }
    }
}
