using System.Web.UI.WebControls;
using System.Web.UI;

using Forks.Utils;
using Forks.Drawing;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// DataForm结合的TableInfoBand
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DFTableInfoBand<T> : TableInfoBand
    {
        readonly T mDFObject;
        readonly DFInfo mDFInfo;

        /// <summary>
        /// DataForm结合的TableInfoBand
        /// </summary>
        /// <param name="dfObject">DataForm对象</param>
        /// <param name="cols">列数</param>
        /// <param name="rows">行数</param>
        public DFTableInfoBand(T dfObject, int cols, int rows) : this(dfObject, cols, rows, DFInfo.Get(typeof(T))) { }

        internal DFTableInfoBand(T dfObject, int cols, int rows, DFInfo dfInfo)
            : base(cols, rows)
        {
            // A null object is rejected at construction, because every field method reads from it.
            PCheck.IsNotNullA(dfObject, "dfObject");
            mDFObject = dfObject;
            mDFInfo = dfInfo;
        }

        internal DFInfo DFInfo
        {
            get { return mDFInfo; }
        }

        /// <summary>
        /// DataForm对象
        /// </summary>
        public T DFObject
        {
            get { return mDFObject; }
        }

        /// <summary>
        /// 添加字段标签
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        public void AddFieldLabel(int left, int right, int top, int bottom, string field)
        {
            AddFieldLabel(left, right, top, bottom, field, -1);
        }

        /// <summary>
        /// 添加字段标签
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        /// <param name="expectedWidth">预期宽度</param>
        public void AddFieldLabel(int left, int right, int top, int bottom,
            string field, int expectedWidth)
        {
            AddFieldLabel(left, right, top, bottom, field, expectedWidth, TextAlignMode.Right);
        }

        /// <summary>
        /// 添加字段标签
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        /// <param name="expectedWidth">预期宽度</param>
        /// <param name="align"></param>
        public void AddFieldLabel(int left, int right, int top, int bottom,
            string field, int expectedWidth, TextAlignMode align)
        {
            AddFieldLabel(left, right, top, bottom, field, expectedWidth, align, Forks.Drawing.Font.Empty);
        }

        /// <summary>
        /// 添加字段标签
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        /// <param name="expectedWidth">预期宽度</param>
        /// <param name="align"></param>
        /// <param name="font"></param>
        public void AddFieldLabel(int left, int right, int top, int bottom,
            string field, int expectedWidth, TextAlignMode align, Font font)
        {
            // Throws if field is not defined in mDFInfo; the label shows the field's prompt, not
            // its value.
            Add(new TableInfoItem(left, right, top, bottom, align,
                TextWidget.CreateLabel(mDFInfo.Fields[field].Prompt, expectedWidth, font)));
        }

        /// <summary>
        /// 添加字段值
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        public void AddFieldValue(int left, int right, int top, int bottom, string field)
        {
            AddFieldValue(left, right, top, bottom, field, TextAlignMode.Auto, null);
        }

        /// <summary>
        /// 添加字段值
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        /// <param name="align"></param>
        /// <param name="format"></param>
        public void AddFieldValue(int left, int right, int top, int bottom,
            string field, TextAlignMode align, string format)
        {
            AddFieldValue(left, right, top, bottom, field, align, format, Forks.Drawing.Font.Empty);
        }

        /// <summary>
        /// 添加字段值
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        /// <param name="align"></param>
        /// <param name="format"></param>
        /// <param name="font"></param>
        public void AddFieldValue(int left, int right, int top, int bottom, string field,
            TextAlignMode align, string format, Font font)
        {
            string text;
            // With a format, the raw value is passed to string.Format, such as "{0:yyyy-MM-dd}".
            // Without one, the field's own display string is used.
            if (format != null)
                text = string.Format(format, mDFInfo.Fields[field].GetValue(DFObject));
            else
                text = mDFInfo.Fields[field].ToDisplayString(DFObject);

            Add(new TableInfoItem(left, right, top, bottom, align, new TextWidget(text, font)));
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        public void AddField(int left, int right, int top, int bottom,
            string field)
        {
            AddField(left, right, top, bottom, field, null);
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        /// <param name="prompt"></param>
        public void AddField(int left, int right, int top, int bottom,
            string field, string prompt)
        {
            AddField(left, right, top, bottom, field, -1, prompt);
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        /// <param name="expectedWidth">预期宽度</param>
        public void AddField(int left, int right, int top, int bottom,
            string field, int expectedWidth)
        {
            AddField(left, right, top, bottom, field, expectedWidth, null);
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        /// <param name="expectedWidth">预期宽度</param>
        /// <param name="prompt"></param>
        public void AddField(int left, int right, int top, int bottom,
            string field, int expectedWidth, string prompt)
        {
            AddField(left, right, top, bottom, field, expectedWidth, prompt, Forks.Drawing.Font.Empty);
        }

        /// <summary>
        /// 添加字段
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="field">字段名称</param>
        /// <param name="expectedWidth">预期宽度</param>
        /// <param name="prompt"></param>
        /// <param name="font"></param>
        public void AddField(int left, int right, int top, int bottom,
            string field, int expectedWidth, string prompt, Font font)
        {
            var f = mDFInfo.Fields[field];
            Add(new TableInfoItem(left, right, top, bottom,
                TextWidget.Create(prompt ?? f.Prompt, f.ToDisplayString(DFObject), expectedWidth, font)));
        }

        internal void Add(TableInfoItem item)
        {
            mItems.Add(item);
        }
    }

    /// <summary>
    /// Non-generic variant for runtime-typed objects: the field info comes from the object's actual
    /// type, so a null object throws here before the null check runs.
    /// </summary>
    internal sealed class DFTableInfoBand : DFTableInfoBand<object>
    {
        public DFTableInfoBand(object dfObject, int cols, int rows)
            : base(dfObject, cols, rows, DFInfo.Get(dfObject.GetType()))
        {
        }
    }
}
