/*
 * Builds a DataList that repeats a format-string template over each item of a data source. Each
 * item's named properties are read, HTML-encoded unless they are formattable, and then substituted
 * into the template as {0}, {1} and so on, in the order given in propertyNames. Items are
 * separated by ";". The layout is Flow unless repeatLayout names another RepeatLayout.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// 重复Band
    /// </summary>
    public class RepeaterBand : Band
    {
        /// <summary>
        /// 数据来源
        /// </summary>
        public object dataSource { get; set; }

        /// <summary>
        /// 模板
        /// </summary>
        public string template { get; set; }

        /// <summary>
        /// 属性名称
        /// </summary>
        public string propertyNames { get; set; }

        /// <summary>
        /// 重复列
        /// </summary>
        public int repeatColumns { get; set; }

        /// <summary>
        /// 布局
        /// </summary>
        public string repeatLayout { get; set; }

        public string repeatDirection { get; set; }

        /// <summary>
        /// Rather than creating child controls up front, this template hooks DataBinding on each
        /// item. Its output is therefore produced from the item's DataItem when DataBind runs.
        /// </summary>
        class RepeaterBandTemplate : ITemplate
        {
            public string Template { get; set; }
            public string PropertyNames { get; set; }

            public void InstantiateIn(Control container)
            {
                var item = (DataListItem)container;
                item.DataBinding += new EventHandler(item_DataBinding);
            }

            void item_DataBinding(object sender, EventArgs e)
            {
                DataListItem item = (DataListItem)sender;
                object dataItem = item.DataItem;

                // With propertyNames "Name,Code" and template "{0} ({1})", an item whose Name is
                // "A" and Code is 5 renders as "A (5)".
                string[] propertysName = PropertyNames.Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
                object[] values = new object[propertysName.Length];
                for (int i = 0; i < propertysName.Length; i++) values[i] = EncodeValue(DataBinder.GetPropertyValue(dataItem, propertysName[i]));

                var literalControl = new LiteralControl(string.Format(Template, values));
                item.Controls.Add(literalControl);
            }

            private static object EncodeValue(object value)
            {
                // Formattable values such as numbers and dates are passed through unchanged, so
                // format specifiers in the template, like {1:N2}, still apply to them. Everything
                // else becomes an HTML-encoded string.
                if (value is IFormattable) return value;
                return HttpUtility.HtmlEncode(Convert.ToString(value));
            }
        }

        private class FlowSepTemplate : ITemplate
        {
            string mSep;
            public FlowSepTemplate(string sep)
            {
                mSep = sep;
            }

            public void InstantiateIn(Control container)
            {
                container.Controls.Add(new LiteralControl(mSep));
            }
        }

        internal override System.Web.UI.Control CreateControls(BillReport report)
        {
            var dataList = new DataList();
            dataList.ItemTemplate = new RepeaterBandTemplate()
                {
                    Template=this.template,
                    PropertyNames=this.propertyNames
                };
            
            dataList.RepeatLayout = RepeatLayout.Flow;
            if (!string.IsNullOrEmpty(this.repeatLayout))
            {
                // Enum.Parse requires an exact RepeatLayout member name, such as "Table" or
                // "Flow", and throws on any other name.
                dataList.RepeatLayout = (RepeatLayout)Enum.Parse(typeof(RepeatLayout), this.repeatLayout);
            }

            if (!string.IsNullOrEmpty(this.repeatDirection))
            {
                dataList.RepeatDirection = (RepeatDirection)Enum.Parse(typeof(RepeatDirection), this.repeatDirection);
            }

            dataList.SeparatorTemplate = new FlowSepTemplate(";");

            dataList.DataSource = dataSource;
            dataList.RepeatColumns = repeatColumns;
            // Binding here runs item_DataBinding for every item, so the returned DataList already
            // holds its rendered literals.
            dataList.DataBind();

            return dataList;
        }
    }
}
