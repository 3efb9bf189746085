/*
 * Text box bound to one data-form field. ApplyToUI reads the field value from an object, keeps the
 * raw value in view state and shows its display string. GetFromUI validates the text through the
 * field and writes it back, but skips the write when the box is read-only. When Readonly, Render
 * emits a span with the display text of the stored raw value instead of an input. Assigning
 * DFField also applies the Width, Height and TextMode extension properties, and the layout width
 * is derived from the field type when no Width is given.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.Utils.TypeDescs;
using FendaVan.WebControls2.QBELinks;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 文本输入控件
    /// </summary>
    ///<example>
    /// <![CDATA[
    ///<DF:DFTextBox ID="TextBox1" runat="server"/>
    ///  ]]> 
    /// </example>
    public class DFTextBox : TSTextBox, IDFFieldEditor, IDFEditable, IDFSensitive, ILayoutable, IQBEInput, IFullFillCellControl
    {

        /// <summary>
        /// 缺省的构造
        /// </summary>
        public DFTextBox()
        {
        }

        /// <summary>
        /// 带一个对象的构造
        /// </summary>
        /// <param name="field"></param>
        public DFTextBox(IDFField field)
        {
            // Going through the property setter applies the field's extension properties at once.
            DFField = field;
        }

        #region IDFFieldEditor 成员

        /// <summary>
        /// 设置对象到界面上去
        /// </summary>
        /// <param name="dfObject"></param>
        public void ApplyToUI(object dfObject)
        {
            ApplyValueToUI(DFField.GetValue(dfObject));
        }

        /// <summary>
        /// 界面设置到对象上去
        /// </summary>
        /// <param name="dfObject"></param>
        public void GetFromUI(object dfObject)
        {
            // Readonly means disabled, and browsers do not post disabled inputs, so Text would not
            // hold user input.
            if (Readonly)
                return; //禁用的界面，不需要从界面上取文本的值

            DFField.ValidateAndSet(dfObject,Text);
        }

        /// <summary>
        /// 验证输入值的正确性，不正确将会抛出异常
        /// </summary>
        public void ValidInput()
        {
            // The converted result is discarded; the call exists only for the exception it throws
            // on bad input.
            DFField.ValidAndConvert(Text);

        }

        #endregion

        private object Value
        {
            get
            {
                // Keeps the raw value across postbacks so read-only rendering formats the original
                // value rather than the edited text.
                return ViewState["Value"];
            }
            set
            {
                ViewState["Value"] = value;
            }
        }

        #region IDFFieldEditor 成员

        void ApplyValueToUI(object value)
        {
            Value = value;

            // Null shows as empty text; without a field, the value's own ToString is used.
            Text = value == null
                       ? ""
                       : (DFField == null ? value.ToString() : DFField.ValueToDisplayString(value));

            // Editable money values lose their thousands separators, so a display of 1,234.50 is
            // edited as 1234.50.
            if (!Readonly && value != null && typeof(IMoney).IsAssignableFrom(value.GetType()))
            {
                Text = Text.Replace(",", "");
            }
        }

        /// <summary>
        /// The interface method forwards to the private overload that holds the logic.
        /// </summary>
        void IDFFieldEditor.ApplyValueToUI(object value)
        {
            ApplyValueToUI(value);
        }

        /// <summary>
        /// 界面取值，并进行验证
        /// </summary>
        /// <returns></returns>
        public object GetValueFromUI()
        {
            return DFField.ValidAndConvert(Text);
        }

        #endregion



        /// <summary>
        /// 是否控件是否为空，可以被正确取得值
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Whitespace-only text also counts as empty.
                return Text.Length == 0 || Text.Trim().Length == 0;
            }
        }

        /// <summary>
        /// 禁用
        /// </summary>
        public bool Readonly
        {
            // Maps to Enabled, not to TextBox.ReadOnly, so a Readonly box is disabled and renders
            // as a span.
            get { return !Enabled; }
            set { Enabled = !value; }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool ClientReadonly
        {
            get
            {
                return Convert.ToBoolean(ViewState["ClientReadonly"]);
            }
            set
            {
                ViewState["ClientReadonly"] = value;
            }
        }


        /// <summary>
        /// 重绘
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            if (!Readonly)
            {
                // ClientReadonly keeps the input enabled, so it still posts back. The browser
                // blocks editing, and the box loses its border and background.
                if (ClientReadonly)
                {
                    Style.Add(HtmlTextWriterStyle.BackgroundColor, "transparent");
                    Attributes.Add("ReadOnly","ReadOnly");
                    Style.Add("border","0");
                }
                base.Render(writer);
            }
            else
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
                writer.RenderBeginTag(HtmlTextWriterTag.Span);

                // Uses the stored raw Value, not Text; this needs DFField set, or the getter's
                // check fails.
                string text = DFField.ValueToDisplayString(Value);
                // Single-line text is HTML-encoded; multi-line text goes through
                // AspUtil.FormatPlainTextAsHtml instead.
                if (TextMode != TextBoxMode.MultiLine)
                {
                    text = HttpUtility.HtmlEncode(text);
                }
                else
                {
                    text = AspUtil.FormatPlainTextAsHtml(text);
                }
                writer.Write(text);
                writer.RenderEndTag();
            }
        }


        /// <summary>
        /// 数据对象的属性
        /// </summary>
        public IDFField DFField
        {
            get
            {
                // Reading before assignment fails this check; the setter and GetExtProp tolerate a
                // null field.
                PCheck.IsNotNull(mDFField, "DFField属性没有初始化");
                return mDFField;
            }
            set
            {
                mDFField = value;
                //处理扩展属性
                string width;
                // Unit.Parse takes strings such as "120px" or "50%".
                if(GetExtProp(mDFField,"Width",out width)) Width = Unit.Parse(width);
                string height;
                if(GetExtProp(mDFField,"Height",out height)) Height = Unit.Parse(height);
                string textMode;
                if(GetExtProp(mDFField,"TextMode",out textMode))
                {
                    // TextMode values other than MultiLine and Password are ignored.
                    if(textMode == "MultiLine") TextMode = TextBoxMode.MultiLine;
                    else if(textMode == "Password") TextMode = TextBoxMode.Password;
                }
            }
        }
        private IDFField mDFField;

        /// <summary>
        /// Returns false when the field is null or the key is absent. A value of the wrong type
        /// throws an ApplicationException naming the expected type, the actual type and the field.
        /// </summary>
        private static bool GetExtProp<T>(IDFField dfField,string name,out T val)
        {
            object text;
            //现在还可能为空
            if(dfField != null && dfField.ExtProperties.TryGetValue(name,out text))
            {
                try
                {
                    val = (T)text;
                    return true;
                }
                catch(InvalidCastException)
                {
                    throw new ApplicationException(string.Format(
                        "获取DataForm的扩展属性失败，期望'{0}'，实际'{1}'。DmoField:{2}"
                        ,typeof(T).FullName,text.GetType().FullName,dfField.Name));
                }
            }
            val = default(T);
            return false;
        }


        Unit ILayoutable.PreferWidth
        {
            get 
            {
                // A read-only box asks for no width.
                if(Readonly) return Unit.Empty;
                string w;
                Unit width = Unit.Empty;
                if(GetExtProp(mDFField,"Width",out w))
                {
                    width = Unit.Parse(w);
                }
                else//推断出一个合适的值
                {
                    // Without a Width property: Decimal and Money get 65px and Int32 gets 45px,
                    // after unwrapping Nullable. Other kinds get no width.
                    switch(DFField.FieldType.UnWrapNullable().Kind)
                    {
                        case TypeKind.Decimal:
                        case TypeKind.Money:
                            width = Unit.Pixel(65);break;
                        case TypeKind.Int32:
                            width = Unit.Pixel(45);break;
                    }
                }
                // The getter also changes the control: it sets Width when a width is known and
                // Columns = 10 otherwise.
                if(width != Unit.Empty) Width = width;
                else Columns = 10;
                return width; 
            }
        }


        /// <summary>
        /// 创建缺省的联接
        /// </summary>
        /// <returns></returns>
        public IQBELink CreateDefaultLink()
        {
            return new DFTextBoxLink(this);
        }




        #region IFullFillCellControl 成员

        void IFullFillCellControl.FullFillCell()
        {
            // Stretches the box to the full width of its layout cell.
            Width = Unit.Percentage(100);
        }

        #endregion
    }
}
