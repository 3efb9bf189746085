/*
 * Builds the summary-row cell for one named field and provides the extension that formats a
 * field's value for it. The cell's visibility follows the grid's column settings, keyed by the
 * field's prompt. Its alignment is always right. Its text comes from ECustomDisplayString with the
 * optional formatter.
 */
using System;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.DFGrids
{
    [Serializable]
    internal sealed class SumDataAdapter : IColumnAdapter
    {
        private ICustomDisplayFormatter customeDisplayFormatter;
        private string name;

        public ICustomDisplayFormatter CustomeDisplayFormatter
        {
            get { return this.customeDisplayFormatter; }
            private set { this.customeDisplayFormatter = value; }
        }

        public string Name
        {
            get { return this.name; }
            private set { this.name = value; }
        }

        public SumDataAdapter(string name)
            : this(name, null)
        {
        }

        public SumDataAdapter(string name, ICustomDisplayFormatter formatter)
        {
            this.Name = name;
            this.CustomeDisplayFormatter = formatter;
        }

        public ICell CreateCell(GridContext context)
        {
            IDFField field = context.DFInfo.Fields[this.Name];
            // Without column settings the cell is visible. With settings, the entry for the prompt
            // must not be marked InVisible.
            bool flag = context.Grid.Set == null ||
                        context.Grid.Set != null && !context.Grid.Set[field.Prompt].InVisible;
            return new TextCell(field.ECustomDisplayString(context.Data, this.CustomeDisplayFormatter), "td")
                       {
                           Visible = flag,
                           Align = "right"
                       };
        }
    }

    internal static class DFFieldExtentions
    {
        /// <summary>
        /// 以用户自定义的方式获取显示文本，如果formatter为null，则使用默认的显示格式化器进行格式化
        /// </summary>
        /// <param name="field">字段对象</param>
        /// <param name="owner">绑定数据的句柄</param>
        /// <param name="formatter">自定义显示格式化器</param>
        /// <returns>用户自定义的显示文本</returns>
        public static string ECustomDisplayString(this IDFField field, object owner,
                                                         ICustomDisplayFormatter formatter)
        {
            object value = field.GetValue(owner);
            // A null value shows as an empty string, and formatting is never attempted for it.
            if (value == null)
            {
                return "";
            }
            return Util.EDecimalValueToDisplayString(field, value, formatter);
        }
    }
}
