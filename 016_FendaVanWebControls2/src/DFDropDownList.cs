/*
 * Binds a drop-down list to one data-form field. DFField must be assigned before any read or
 * write. ApplyToUI reads the field's value from an object and selects the item whose Value matches
 * its text. GetFromUI converts the selected value through the field and sets it back on the
 * object. When Readonly is set, the control writes only the encoded selected text instead of a
 * select element. It also supplies a default query link for query-by-example input.
 */
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.EnterpriseServices;
using FendaVan.WebControls2.QBELinks;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 下拉列表框
    /// </summary>
    ///<example>
    /// <![CDATA[
    ///<DF:DFDropDownList ID ="DropDownList1" runat="server"/>
    ///  ]]> 
    /// </example>
    public class DFDropDownList : DropDownList,IDFFieldEditor,IDFEditable,IDFSensitive,IQBEInput
    {
        #region IDFFieldEditor 成员

        /// <summary>
        /// 取数据对象值到界面显示
        /// </summary>
        /// <param name="value"></param>
        public void ApplyValueToUI(object value)
        {
            // "{0}" formatting turns null into an empty string and other values into their
            // ToString text. For example, 3 selects the item whose Value is "3", and a value with
            // no match leaves every item unselected.
            string val = string.Format("{0}", value);
            foreach (ListItem item in Items)
            {
                item.Selected = item.Value == val;//这个方法不可取，最好找一个已知下面没有选中对象的方法
            }
        }

        /// <summary>
        /// 获取界面修改后的数据对象
        /// </summary>
        /// <returns></returns>
        public object GetValueFromUI()
        {
            // The selected value string goes through the field's validation and conversion, so the
            // result has the field's type, not string.
            return DFField.ValidAndConvert(SelectedValue);
        }

        private bool mReadonly;
        /// <summary>
        /// 是否只读，作为控件，主要是显示用途，所以需要这个只读属性
        /// </summary>
        public bool Readonly
        {
            get { return mReadonly; }
            set { mReadonly = value; }
        }

        #endregion

        #region IDFEditable 成员

        /// <summary>
        /// 将数据对象的值写到文本框中
        /// </summary>
        /// <param name="dfObject"></param>
        public void ApplyToUI(object dfObject)
        {
            // DFField.GetValue extracts this field's value from the object before selection is
            // applied.
            ApplyValueToUI(DFField.GetValue(dfObject));
        }

        /// <summary>
        /// 从控件上获取值设置到数据对象
        /// </summary>
        /// <param name="dfObject"></param>
        public void GetFromUI(object dfObject)
        {
            // The converted value is validated and written to the object in one call.
            DFField.ValidateAndSet(dfObject, GetValueFromUI());
        }

        /// <summary>
        /// 验证输入的值
        /// </summary>
        public void ValidInput()
        {
            //双向数据绑定的访问控件，数据验证是在Validator控件上定义的,下拉列表框验证也无意义
        }

        #endregion

        #region IDFSensitive 成员

        private IDFField mDFField;
        /// <summary>
        /// 数据值的属性
        /// </summary>
        public IDFField DFField
        {
            get { return mDFField; }
            set { mDFField = value; }
        }

        #endregion

        /// <summary>
        /// 创建一个缺省的联接
        /// </summary>
        /// <returns></returns>
        public IQBELink CreateDefaultLink()
        {
            // The link type wraps this control for query-by-example use.
            return new DFDropDownListLink(this);
        }

        /// <summary>
        /// 渲染
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            // Read-only output replaces the select element entirely, so nothing from this control
            // is posted back.
            if (!Readonly)
            {
                base.Render(writer);
            }
            else
            {
                // Encoded so item text containing markup characters shows as literal text.
                writer.WriteEncodedText(SelectedText);//增加文本编码
            }
        }

        /// <summary>
        /// 当前选中的文本
        /// </summary>
        public string SelectedText
        {
            get
            {
                // With no selected item the text is empty rather than null.
                return SelectedItem != null ? SelectedItem.Text : "";
            }
        }
    }
}
