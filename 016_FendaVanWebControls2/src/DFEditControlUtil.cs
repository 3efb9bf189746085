/*
 * Chooses and builds the edit control for a data-form field. ResolveDefaultControl picks a control
 * kind in a fixed order. An explicit non-Default WebControlType extension property wins. Next, any
 * field with a DataKind gets a choice box, DateTime fields get a date input, and Boolean fields
 * get a yes/no control. Everything else gets a text box. CreateInstance turns that kind into a
 * configured control using extension properties such as WebControlFeatures and DisplayField, and
 * Create then assigns the field through IDFFieldEditor.
 */
using System;
using Forks.EnterpriseServices.DataForm;
using System.Web.UI.WebControls;
using System.Web.UI;
using Forks.Utils.TypeDescs;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.EnterpriseServices;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 编辑控件工具类
    /// </summary>
    public static class DFEditControlUtil
    {
        /// <summary>
        /// 生成控件
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static Control Create(IDFField field)
        {
            // The cast that follows requires every created control to implement IDFFieldEditor.
            // The field is assigned after construction, which is when DFTextBox applies its Width,
            // Height and TextMode extension properties.
            Control ctrl = CreateInstance(ResolveDefaultControl(field), field);
            ((IDFFieldEditor)ctrl).DFField = field;
            return ctrl;
        }

        private static Control CreateInstance(DFEditControl control, IDFField field)
        {
            switch (control)
            {
                case DFEditControl.Default:
                    // ResolveDefaultControl never returns Default, so reaching this case is
                    // reported as an error.
                    PCheck.Fail("不支持DFEditControl.Default的创建");
                    return null;

                case DFEditControl.TextBox: //文本输出
                    return CreateTextBox(field);
                case DFEditControl.ChoiceBox://选项框一
                    return CreateChoiceBox(field);
                case DFEditControl.DateInput://日期输入
                    return new DFDateInput();
                case DFEditControl.CheckBox://复选框
                    return new DFCheckBox();
                case DFEditControl.YesNo://是否
                    return CreateDFYesNo(field);
                case DFEditControl.StaticText://静态文本
                    return new DFValueLabel();
                case DFEditControl.DateTimeInput:// 日期加时间输入
                    return new DFDateTimeInput();
                case DFEditControl.MemoInput://友好性输入框
                    return CreateMemoInput(field);
                case DFEditControl.PercentageInput:
                    return CreatePercentageInput();

                default:
                    // Any enum value not listed above also fails, with the value in the message.
                    PCheck.Fail("不认识的DFEditControl：" + control);
                    return null;
            }
        }

        private static DFYesNo CreateDFYesNo(IDFField field)
        {
            DFYesNo yesNo = new DFYesNo();
            // The true and false captions come from the field's own display formatting, so the
            // yes/no control matches how the field shows values elsewhere.
            yesNo.TrueDisplayValue = field.ValueToDisplayString(true);
            yesNo.FalseDisplayValue = field.ValueToDisplayString(false);
            return yesNo;
        }

        private static Control CreatePercentageInput()
        {
            return new DFPercentageInput();
        }

        private static Control CreateMemoInput(IDFField field)
        {
            DFMemoInfo memo = new DFMemoInfo();
            // A memo input without a DataKind fails here, and the message names the field.
            PCheck.IsFalse(string.IsNullOrEmpty(field.DataKind),
                               string.Format("{0}上没有定义DataKind", field.Name));
            memo.DataKind = field.DataKind;
            return memo;
        }

        private static bool TryGetWebControlFeatures(IDFField field, out string[] features)
        {
            if (field.ExtProperties.ContainsKey("WebControlFeatures"))
            {
                // The stored value must be a string array; any other type makes this cast throw.
                features = (string[])field.ExtProperties["WebControlFeatures"];
                return true;
            }
            else
            {
                features = null;
                return false;
            }

        }

        private static Control CreateChoiceBox(IDFField field)
        {
            DFChoiceBox box = new DFChoiceBox();
            // The box accepts only selections from the list, and Enter starts a lookup.
            box.SelectionOnly = true;
            box.EnableInputArgument = true; //启动回车触发查询的功能
            // Unit.Empty clears any default width so layout can size the box.
            box.Width = Unit.Empty;
            PCheck.IsFalse(string.IsNullOrEmpty(field.DataKind),
                string.Format("{0}上没有定义DataKind", field.Name));
            box.DataKind = field.DataKind;

            if (field.ExtProperties.ContainsKey("DisplayField"))
            {
                // Optional: chooses which property of the related object the box displays.
                box.DFDisplayField = (string)field.ExtProperties["DisplayField"];
            }

            string[] features;
            if (TryGetWebControlFeatures(field, out features))
            {
                // Only NullAsZero is recognised; other feature names are ignored.
                foreach (string feature in features)
                {
                    switch (feature)
                    {
                        case "NullAsZero":
                            box.NullAsZero = true;
                            break;
                    }
                }
            }
            return box;
        }

        private static Control CreateTextBox(IDFField field)
        {
            DFTextBox box = new DFTextBox();

            //多行文本框
            string[] features;
            if(TryGetWebControlFeatures(field,out features))
            {
                foreach(string feature in features)
                {
                    // Features apply in order, so if LongString and ShortString are both listed,
                    // the later one sets CssClass. MultiLine combines with either.
                    switch(feature)
                    {
                        case "LongString": //长文本框
                            box.CssClass = "LongString";
                            break;
                        case "ShortString": //短文本框
                            box.CssClass = "ShortString";
                            break;
                        case "MultiLine":
                            box.TextMode = TextBoxMode.MultiLine;
                            break;
                    }
                }
            }
            return box;
        }

        internal static DFEditControl ResolveDefaultControl(IDFField field)
        {
            object control;
            //先自定义的来的
            if(field.ExtProperties.TryGetValue("WebControlType",out control))
            {
                // The unboxing cast requires the stored value to be a DFEditControl.
                DFEditControl ec = (DFEditControl)control;
                // A stored Default falls through to inference as if no override were given.
                if(ec != DFEditControl.Default)
                {
                    return ec;
                }
            }

   

            //一些特殊的定义一定要放在前面
            //如果是能关联的对象，不管是什么类型，都使用选项框
            if (field.DataKind.Length > 0)
                return DFEditControl.ChoiceBox;


            // Reached only for fields whose DataKind is empty; from here the field's type kind
            // decides.
            ITypeDesc fieldType = field.FieldType;

            // DateTime gets a date-only input, not DateTimeInput, and every other kind falls
            // through to a text box.
            switch (fieldType.Kind)
            {
                case TypeKind.DateTime:
                    return DFEditControl.DateInput;
                case TypeKind.Boolean:
                    return DFEditControl.YesNo;

            }
            return DFEditControl.TextBox;
        }


    }
}
