/*
 * Provides ASP.NET input controls for a data-form layer. DateTimeInput turns typed text into a
 * DateTime, accepting a date, a time, or a date and a time. It fills in DefaultTime when only a
 * date is typed, and writes values back in one fixed format. DFBoolComboBox edits a nullable bool
 * as a select (or, in DFBoolRadioBox, as radio buttons) and reads "", "0" or "1" back on postback.
 * DFBoolComboBox, DFCheckBox and DFChoiceBox all move a value between a bound object and the UI
 * through an IDFField, so DFField must be assigned before ApplyToUI, GetFromUI or ValidInput are
 * called.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 时间输入控件,自动修正输入的值到一个可读的Form
    /// </summary>
    public class DateTimeInput : DateInput
    {
        /// <summary>
        /// 设置时间输入框的默认时间，当用户只输入日期时，时间将被自动填写为默认时间
        /// </summary>
        public override DateInputDefaultTime DefaultTime
        {
            // Falls back to Today when nothing is stored in view state under "DefaultTime".
            get { return (DateInputDefaultTime?)ViewState["DefaultTime"] ?? DateInputDefaultTime.Today; }
        }

        /// <summary>
        /// Parses Text against today's date; default-time filling applies only when the text is a
        /// single token that is not itself a time.
        /// </summary>
        protected override DateTime doGetDate()
        {
            var ret = ParseTime(Text);
            // Without this step, a date typed alone would keep whatever time ParseDate returns
            // instead of the configured default time.
            if (OnlyDatePart(Text))
                ret = SetDefaultTime(ret, DefaultTime);
            return ret;
        }

        /// <summary>
        /// True only for exactly one space-separated token that contains no colon and is not
        /// exactly four digits, e.g. a bare date; "9:30" or "0930" give false.
        /// </summary>
        static bool OnlyDatePart(string s)
        {
            var pieces = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (pieces.Length != 1) return false;
            return !IsTimePart(s);
        }

        static bool IsTimePart(string s)
        {
            // A four-digit token such as "0930" counts as a time of day (hh mm), never as a year;
            // any colon also marks a time.
            return s.IndexOf(":") >= 0 || System.Text.RegularExpressions.Regex.IsMatch(s, @"^\d{4}$");
        }

        protected override void SetDate(DateTime value)
        {
            // Uses the same format that ParseTime reads, so a value written here parses back to
            // the same minute.
            Text = TimeToDisplay(value);
        }

        protected override Unit PreferWidth
        {
            // Fixed preferred width of 100 pixels for the date-and-time box.
            get { return Unit.Pixel(100); }
        }

        /// <summary>
        /// 将组件渲染的结果输出到输出流
        /// </summary>
        /// <param name="writer">输出HTML流对象</param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // Adds a timeMode flag of "1" and the DefaultTime enum name as extra attributes after
            // the base attributes.
            writer.AddAttribute("timeMode", "1");
            writer.AddAttribute("defaultTime", DefaultTime.ToString());
        }

        /// <summary>
        /// 将一个字符串解析为时间
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static DateTime ParseTime(string s)
        {
            // Time-only input is placed on the current day, e.g. "9:30" gives today at 09:30:00.
            return ParseTime(s, DateTime.Today);
        }

        /// <summary>
        /// 将一个字符串解析为时间
        /// </summary>
        /// <param name="s"></param>
        /// <param name="today"></param>
        /// <returns></returns>
        public static DateTime ParseTime(string s, DateTime today)
        {
            // One token is either a time on the given day or a date; two tokens are date then
            // time; zero or three or more tokens throw FormatException.
            var pieces = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (pieces.Length == 1)
            {
                if (IsTimePart(pieces[0]))
                    return ParseTimePart(pieces[0], today);
                else
                    return ParseDate(pieces[0], today);
            }
            else if (pieces.Length == 2)
            {
                // The date is parsed first and its day is then combined with the time, so "<date>
                // 0930" yields that date at 09:30.
                return ParseTimePart(pieces[1], ParseDate(pieces[0], today));
            }
            else
                throw new FormatException("输入的时间格式不正确");
        }

        internal static DateTime ParseTimePart(string s, DateTime datePart)
        {
            // Empty pieces are dropped, so "9:" leaves one part of length 2 and falls through to
            // the FormatException.
            var parts = s.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            int h, m;
            // Four characters with no colon are split as two-digit hour and minute, e.g. "0930"
            // gives h=9, m=30.
            if (parts.Length == 1 && s.Length == 4)
            {
                h = Int32.Parse(s.Substring(0, 2));
                m = Int32.Parse(s.Substring(2, 2));
            }
            else if (parts.Length == 2)
            {
                h = Int32.Parse(parts[0]);
                m = Int32.Parse(parts[1]);
            }
            else throw new FormatException("输入的时间格式不正确");
            // Only the date portion of datePart is kept and seconds are always 0; an hour above 23
            // or minute above 59 makes the DateTime constructor throw.
            return new DateTime(datePart.Year, datePart.Month, datePart.Day, h, m, 0);
        }


        /// <summary>
        /// 将一个时间转换为标准显示格式
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static string TimeToDisplay(DateTime val)
        {
            // Invariant culture with literal hyphens: month and day are not zero-padded, hour and
            // minute are, e.g. a value at 9:05 shows as "...-d 09:05".
            return val.ToString(@"yyyy\-M\-d HH:mm", CultureInfo.InvariantCulture);
        }
    }


    /// <summary>
    /// Base for data-form web controls, holding the IDFField that supplies and receives the bound
    /// value; the DFField getter refuses to return an unassigned field.
    /// </summary>
    public class DFControl : SimpleControl, Forks.EnterpriseServices.DataForm.IDFSensitive {

        //和IDFField的交互,在ApplyToUI 和 GetFromUI的时候使用

        //IDFField是从数据字典中传入

        protected Forks.EnterpriseServices.DataForm.IDFField mDFField;
        public DFControl()
        {
            // Values and flags of derived controls live in ViewState, so view state must be on for
            // them to survive postbacks.
            EnableViewState = true;
        }

        public Forks.EnterpriseServices.DataForm.IDFField DFField
        {
            get {
                // Reading DFField before assignment fails here; code that may run without a field
                // checks mDFField directly instead.
                Forks.Utils.PCheck.IsNotNull(mDFField, "DFField没有初始化");
                return mDFField; 
            }
            set { mDFField = value; }
        }
    }
    /// <summary>
    /// Edits a nullable bool as an HTML select with optional empty item, true and false options,
    /// bound to an IDFField and raising ValueChanged after postback changes.
    /// </summary>
    public class DFBoolComboBox : DFControl, Forks.EnterpriseServices.DataForm.IDFFieldEditor, Forks.EnterpriseServices.DataForm.IDFEditable, Forks.EnterpriseServices.DataForm.IDFSensitive, IPostBackDataHandler, IValuedInput<bool?>, IQBEInput {

        public DFBoolComboBox()
        {
        }
        public DFBoolComboBox(string trueStr, string falseStr)
        {
            TrueDisplayValue = trueStr;
            FalseDisplayValue = falseStr;
        }
        /// <summary>
        /// Uses "是" and "否" as the true and false texts when none are given.
        /// </summary>
        public DFBoolComboBox(Forks.EnterpriseServices.DataForm.IDFField dfField)
            : this(dfField, "是", "否")
        {
        }
        public DFBoolComboBox(Forks.EnterpriseServices.DataForm.IDFField dfField, string trueStr, string falseStr)
            : this(trueStr, falseStr)
        {
            // Assigned after the display strings, through the DFControl setter.
            DFField = dfField;
        }

        /// <summary>
        /// 改变确认时字符串的显示
        /// </summary>
        /// <param name="trueStr"></param>
        public void ChangeTrueDisplayValue(string trueStr)
        {
            TrueDisplayValue = trueStr;
        }
        /// <summary>
        /// 改变返回字符串的显示
        /// </summary>
        /// <param name="falseStr"></param>
        public void ChangeFalseDisplayValue(string falseStr)
        {
            FalseDisplayValue = falseStr;
        }
        /// <summary>
        /// 控件噢是否为只读状态.呈现效果为边框消失显示文本.值未更改
        /// </summary>
        public bool Readonly
        {
            get { return this.GetProp("Readonly", false); }
            set { this.PutProp("Readonly", value, false); }
        }
        /// <summary>
        /// 下拉框改变时是否要执行回发
        /// </summary>
        public bool AutoPostBack
        {
            get { return this.GetProp("AutoPostBack", false); }
            set { this.PutProp("AutoPostBack", value, false); }
        }
        /// <summary>
        /// 为'true'时显示的字符串
        /// </summary>
        public string TrueDisplayValue
        {
            get { return this.GetProp("TrueDisplayValue", "是"); }
            set { this.PutProp("TrueDisplayValue", value, "是"); }
        }
        /// <summary>
        /// 为'false'时显示的字符串
        /// </summary>
        public string FalseDisplayValue
        {
            get { return this.GetProp("FalseDisplayValue", "否"); }
            set { this.PutProp("FalseDisplayValue", value, "否"); }
        }
        /// <summary>
        /// 控件现在的值，空，'true'，'false'   默认为"true"
        /// </summary>
        public bool? Value
        {
            get
            {
                // With no empty item a stored null is reported as true, so such a control never
                // yields null until set.
                bool? ret = this.GetProp<bool?>("Value", null);
                if (ret == null && (EnableTopItem == false))
                    return true;
                return ret;
            }
            // Writes ViewState directly; a null stored here still reads back as true when
            // EnableTopItem is false.
            set { ViewState["Value"] = value; }
        }
        object IValuedInput.Value
        {
            get
            {
                return Value;
            }
            set
            {
                // The cast throws if a non-bool object is passed.
                Value = (bool?)value;
            }
        }
        /// <summary>
        /// 下拉框中第一项是否为"true"
        /// </summary>
        public bool TrueIsFirst
        {
            get { return this.GetProp("TrueIsFirst", true); }
            set { this.PutProp("TrueIsFirst", value, true); }
        }
        /// <summary>
        /// 是否开启空选项
        /// </summary>
        public virtual bool EnableTopItem
        {
            get
            {
                // Precedence: an explicit view-state value, else the field's EnableNullInputUI,
                // else false; mDFField is tested so that an unbound control does not hit the
                // DFField check.
                bool? et = (bool?)ViewState["EnableTopItem"];
                if (et.HasValue)
                    return et.Value;

                if (mDFField != null)
                    return DFField.EnableNullInputUI;

                return false;
            }
            set
            {
                ViewState["EnableTopItem"] = value;
            }
        }


        protected override void Render(HtmlTextWriter writer)
        {
            // Readonly output is plain text with no form element, so nothing posts back and
            // LoadPostData does not change Value.
            if (Readonly)
            {
                if (Value == null)
                    writer.Write("&nbsp;");
                else
                    writer.Write((Value.Value) ? TrueDisplayValue : FalseDisplayValue);
                return;
            }

            RenderBeginTag(writer);
            // Write out the list items.
            if (EnableTopItem)
                RenderOption(writer, "", "", Value == null);
            if (TrueIsFirst)
            {
                RenderTrueOption(writer);
                RenderFalseOption(writer);
            }
            else
            {
                RenderFalseOption(writer);
                RenderTrueOption(writer);
            }
            writer.RenderEndTag();
        }

        protected virtual void RenderBeginTag(HtmlTextWriter writer)
        {
            // Write out the select tag.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            // The select is named by UniqueID so its posted value arrives under the key passed to
            // LoadPostData.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (AutoPostBack)
                writer.AddAttribute(HtmlTextWriterAttribute.Onchange, GetPostBackScript());
            writer.RenderBeginTag(HtmlTextWriterTag.Select);
        }

        void RenderTrueOption(HtmlTextWriter writer)
        {
            // Option values "1" and "0" are the only non-empty strings GetFromPostback accepts.
            RenderOption(writer, TrueDisplayValue, "1", (Value != null && Value.Value));
        }
        void RenderFalseOption(HtmlTextWriter writer)
        {
            RenderOption(writer, FalseDisplayValue, "0", (Value != null && Value.Value == false));
        }

        protected string GetPostBackScript()
        {
            // Builds a postback call that skips page validation, used for onchange or onclick when
            // AutoPostBack is on.
            var optsCheckbox = new PostBackOptions(this, "");
            optsCheckbox.PerformValidation = false;
            optsCheckbox.AutoPostBack = true;
            return Page.ClientScript.GetPostBackEventReference(optsCheckbox, false);
        }

        protected virtual void RenderOption(HtmlTextWriter writer, string display, string phyValue, bool selected)
        {
            // Attributes must be added before RenderBeginTag so they land on this option tag.
            writer.AddAttribute(HtmlTextWriterAttribute.Value, phyValue);
            if (selected)
                writer.AddAttribute(HtmlTextWriterAttribute.Selected, "Selected");

            writer.RenderBeginTag(HtmlTextWriterTag.Option);
            writer.Write(display);
            writer.RenderEndTag();
        }

        #region IPostBackDataHandler 成员

        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            // Value is overwritten either way; the returned flag tells the page whether to call
            // RaisePostDataChangedEvent afterwards.
            var newValue = GetFromPostback(postCollection[postDataKey]);
            bool ret = (newValue != Value.GetValueOrDefault() || (newValue.HasValue != Value.HasValue));
            Value = newValue;
            return ret;
        }
        static bool? GetFromPostback(string val)
        {
            // Maps "" to null, "0" to false, "1" to true; any other text is reported through
            // PCheck.Fail.
            if (val.Length == 0)
                return null;
            else if (val == "0")
                return false;
            else if (val == "1")
                return true;
            else
            {
                Forks.Utils.PCheck.Fail("DFBoolComboBox encounted Bad Postback Data");
                return null;
            }
        }



        public void RaisePostDataChangedEvent()
        {
            // ValueChanged fires only when LoadPostData returned true.
            CallValueChanged(EventArgs.Empty);
        }

        #endregion

        #region IDFFieldEditor 成员


        public bool IsEmpty
        {
            // Because of the Value getter, this is never true when EnableTopItem is false.
            get { return Value == null; }
        }

        #endregion

        #region IQBEInput 成员

        public IQBELink CreateDefaultLink()
        {
            // Query-by-example link that reads and writes the control through IValuedInput<bool?>.
            return new WebControls2.QBELinks.ValuedInputLink<bool?>(this);
        }

        #endregion

        #region IDFEditable 成员

        //和IDFField的交互,在ApplyToUI 和 GetFromUI的时候使用
        //IDFField是从数据字典中传入


        public void ApplyToUI(object dfObject)
        {
            // Pulls the field's value from the bound object and shows it; needs DFField assigned.
            ApplyValueToUI(DFField.GetValue(dfObject));
        }

        public void GetFromUI(object dfObject)
        {
            // Readonly controls leave the bound object untouched.
            if (Readonly)
                return;
            DFField.ValidateAndSet(dfObject, Value);
        }

        public void ValidInput()
        {
            // The converted result is discarded; only the field's validation effect is used.
            DFField.ValidAndConvert(Value);
        }

        #endregion

        #region IDFFieldEditor 成员

        void ApplyValueToUI(object value)
        {
            // The bound property must hold a bool or null; anything else is reported with the
            // field name.
            Forks.Utils.PCheck.IsTrue(value == null || value is Boolean,
                "DFBoolComboBox绑定的属性必须是bool类型。prop:{0}", DFField.Name);
            if (value == null)
            {
                Value = null;
            }
            else
            {
                Value = Convert.ToBoolean(value);
            }
        }

        /// <summary>
        /// Explicit interface member forwarding to the private method above.
        /// </summary>
        void Forks.EnterpriseServices.DataForm.IDFFieldEditor.ApplyValueToUI(object value)
        {
            ApplyValueToUI(value);
        }

        public object GetValueFromUI()
        {
            // Returns the value after the field's validation and conversion.
            return DFField.ValidAndConvert(Value);
        }

        #endregion

        #region IValuedInput<bool?> 成员

        public event EventHandler<EventArgs> ValueChanged
        {
            // Handlers are kept in the control's Events list under the static ValueChangedEvent
            // key shared by all instances.
            add { Events.AddHandler(ValueChangedEvent, value); }
            remove { Events.RemoveHandler(ValueChangedEvent, value); }
        }
        private static readonly object ValueChangedEvent = new object();
        private void CallValueChanged(EventArgs e)
        {
            EventHandler<EventArgs> ev = (EventHandler<EventArgs>)Events[ValueChangedEvent];//这里改成事件代理类型
            if (ev != null)
            {
                try
                {
                    ev(this, e);
                }
                catch (Exception ex)
                {
                    // Handler exceptions go to the page's OnException when the page is an
                    // IServerPage; otherwise `throw;` rethrows them with their stack trace.
                    if (Page is IServerPage)
                        (Page as IServerPage).OnException(ex);
                    else
                        throw;
                }
            }
        }

        #endregion

    }
    /// <summary>
    /// Shows the same true/false choice as radio buttons inside a span, with no empty choice, so
    /// Value never reads null.
    /// </summary>
    public sealed class DFBoolRadioBox : DFBoolComboBox
    {
        public override bool EnableTopItem
        {
            // Only the getter is overridden; a value set through the base setter is stored but
            // ignored.
            get { return false; }
        }
        protected override void RenderOption(HtmlTextWriter writer, string display, string phy, bool selected)
        {
            // Each radio gets an id of ClientID plus "_1" or "_0", so each label can point at its
            // own button.
            string id = ClientID + "_" + phy;
            writer.AddAttribute(HtmlTextWriterAttribute.Value, phy);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "radio");
            // All radios share UniqueID as name, so the browser posts one of "1" or "0" under the
            // key LoadPostData reads.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, id);

            if (selected)
                writer.AddAttribute(HtmlTextWriterAttribute.Checked, "1");
            // Postback moves to each radio's onclick because the wrapping span carries no
            // onchange.
            if (AutoPostBack)
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, GetPostBackScript());
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            // The label is written as raw markup, tied to the radio by its for attribute.
            writer.Write("<label for=\"");
            writer.Write(id);
            writer.Write("\">");
            writer.Write(display);
            writer.Write("</label>");
            writer.RenderEndTag();
        }
        protected override void RenderBeginTag(HtmlTextWriter writer)
        {
            // The wrapper is a span with only an id; name and postback script sit on the
            // individual radios.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
        }
    }

    /// <summary>
    /// 两个值的选择框
    /// </summary>
    public class DFCheckBox : System.Web.UI.WebControls.CheckBox, Forks.EnterpriseServices.DataForm.IDFFieldEditor, Forks.EnterpriseServices.DataForm.IDFEditable, Forks.EnterpriseServices.DataForm.IDFSensitive
    {
        //和IDFField的交互,在ApplyToUI 和 GetFromUI的时候使用

        //IDFField是从数据字典中传入

        protected Forks.EnterpriseServices.DataForm.IDFField mDFField;

        /// <summary>
        /// The editor's Readonly flag is mapped onto Enabled, so readonly means a disabled
        /// checkbox.
        /// </summary>
        bool Forks.EnterpriseServices.DataForm.IDFFieldEditor.Readonly
        {
            get
            {
                return !Enabled;
            }
            set
            {
                Enabled = !value;
            }
        }

        public Forks.EnterpriseServices.DataForm.IDFField DFField
        {
            get
            {
                Forks.Utils.PCheck.IsNotNull(mDFField, "DFField没有初始化");
                return mDFField;
            }
            set { mDFField = value; }
        }

        #region IDFEditable 成员

        //和IDFField的交互,在ApplyToUI 和 GetFromUI的时候使用

        //IDFField是从数据字典中传入


        public void ApplyToUI(object dfObject)
        {
            ApplyValueToUI(DFField.GetValue(dfObject));
        }

        public void GetFromUI(object dfObject)
        {
            // Disabled checkboxes do not write back, matching the readonly rule of the other
            // editors.
            if (((Forks.EnterpriseServices.DataForm.IDFFieldEditor)this).Readonly)
                return;
            DFField.ValidateAndSet(dfObject, Checked);
        }

        public void ValidInput()
        {
            DFField.ValidAndConvert(Checked);
        }

        #endregion

        #region IDFInput 成员

        void ApplyValueToUI(object value)
        {
            Forks.Utils.PCheck.IsTrue(value == null || value is Boolean,
                "DFCheckBox绑定的属性必须是bool类型。prop:{0}", DFField.Name);
            // A null field value shows as unchecked, and writing back then stores false, not null.
            Checked = value != null && ((Boolean)value);
        }
        void Forks.EnterpriseServices.DataForm.IDFFieldEditor.ApplyValueToUI(object value)
        {
            ApplyValueToUI(value);
        }


        public object GetValueFromUI()
        {
            return DFField.ValidAndConvert(Checked);
        }

        #endregion

    }
    /// <summary>
    /// Choice box bound to an IDFField, with an optional separate display field and substitution of
    /// empty selections for non-nullable or zero-as-null fields.
    /// </summary>
    public class DFChoiceBox : ChoiceBox, Forks.EnterpriseServices.DataForm.IDFFieldEditor, Forks.EnterpriseServices.DataForm.IDFEditable, Forks.EnterpriseServices.DataForm.IDFSensitive, IQBEInput
    {
        Forks.EnterpriseServices.DataForm.IDFField mDFField;

        /// <summary>
        /// Empty means the value field itself supplies the display text.
        /// </summary>
        string mDFDisplayField = "";

        public override string DataKind
        {
            get
            {
                // Uses the control's own DataKind when set, else the field's.
                string ret = base.DataKind;
                if (String.IsNullOrEmpty(ret) && DFField != null)
                    return DFField.DataKind;
                else
                    return ret;
            }
        }

        public override bool EnableTopItem
        {
            get
            {
                // Same precedence as DFBoolComboBox: explicit view state, then the field's
                // EnableNullInputUI, then false.
                bool? ret = (bool?)ViewState["EnableTopItem"];
                if (ret.HasValue)
                    return ret.Value;

                if (mDFField != null)
                    return DFField.EnableNullInputUI;

                return false;
            }
        }


        /// <summary>
        /// 如果不设置这个, 则使用DFField的传入参数setDFField作为Display值
        /// </summary>
        public string DFDisplayField
        {
            get { return mDFDisplayField; }
            set { mDFDisplayField = value; }
        }

        public event EventHandler afterApplyToUI;

        public void ApplyToUI(object dfObject)
        {
            // Order: value first, then display text from the display field (or the value field),
            // then CodeArgument, then the afterApplyToUI event.
            ApplyValueToUI(DFField.GetValue(dfObject));
            DisplayValue = DisplayFieldInfo.ToDisplayString(dfObject);
            if (GetCodeArgumentFunc != null)
            {
                CodeArgument = GetCodeArgumentFunc(dfObject);
            }

            if (afterApplyToUI != null)
            {
                afterApplyToUI(this, EventArgs.Empty);
            }
        }

        Func<object, string> getCodeArgumentFunc;

        /// <summary>
        /// Optional function computing CodeArgument from the bound object during ApplyToUI; null
        /// skips that step.
        /// </summary>
        public Func<object, string> GetCodeArgumentFunc
        {
          get { return getCodeArgumentFunc; }
          set { getCodeArgumentFunc = value; }
        } 

        /// <summary>
        /// 默认的DisplayField,要求重写工厂DataBinder.getControlType来获取
        /// </summary>
        public bool EnableSetDisplayField
        {
            get
            {
                // When false, an empty selection writes null to the display field in GetFromUI;
                // when true, DisplayValue is written even if empty.
                return this.GetProp<bool>("EnableSetDisplayField", false);
            }
            set
            {
                ViewState["EnableSetDisplayField"] = value;
            }
        }
        Forks.EnterpriseServices.DataForm.IDFField DisplayFieldInfo
        {
            get
            {
                // An empty DFDisplayField selects DFField itself; a name is looked up in the
                // field's DFInfo.Fields.
                if (String.IsNullOrEmpty(DFDisplayField))
                {
                    if (DFField.Name == DFDisplayField)
                    {
                        throw new Exception("DFChoiceBox的显示字段和值字段相同,不需要设置显示字段");
                    }

                    return DFField;
                }
                else
                    return DFField.DFInfo.Fields[DFDisplayField];
            }
        }
        public void GetFromUI(object dfObject)
        {
            if (Readonly)
                return;
            // An empty selection is replaced by GetEmptyValue so non-nullable fields receive a
            // value they can take.
            DFField.ValidateAndSet(dfObject, IsEmpty ? GetEmptyValue() : Value);
            // The display field is written only when a separate one is named, never back into the
            // value field.
            if (!String.IsNullOrEmpty(DFDisplayField))
            {
                DisplayFieldInfo.ValidateAndSet(dfObject, (!EnableSetDisplayField && IsEmpty) ? null : DisplayValue);
            }
        }

        bool nullAsZero;

        /// <summary>
        /// 设置是否将空设置为0
        /// </summary>
        public bool NullAsZero { get => nullAsZero; set => nullAsZero = value; }

        /// <summary>
        /// 真正的NullAsZero
        /// 如果字段的名称为Organization_ID，则为真
        /// </summary>
        private bool RealNullAsZero {
            get {
                // A field named Organization_ID is always treated as null-as-zero, whatever
                // NullAsZero says.
                return NullAsZero || DFField.Name == "Organization_ID";
            }
        }

        string GetEmptyValue()
        {
            // Nullable field types get null; a non-nullable Int32 with null-as-zero gets "0", e.g.
            // Organization_ID with nothing chosen; all others get "".
            if (Forks.Utils.ReflectionUtil.IsNullableType(DFField.FieldType.NeedDotNetType()))
            {
                return null;
            }
            else if(DFField.FieldType.UnWrapNullable().Kind == Forks.Utils.TypeDescs.TypeKind.Int32
                && RealNullAsZero )
            {
                return "0";
            }
            else
            {
                return string.Empty;
            }
        }
        public void ValidInput()
        {
            // Validation sees null for an empty selection rather than the substituted empty value.
            DFField.ValidAndConvert(IsEmpty ? null : Value);
        }
        void ApplyValueToUI(object value)
        {

            if (value is Forks.Utils.LookupValue) {
                // Lookup values are reduced to their Int32 so the selection text is the number.
                value = ((Forks.Utils.LookupValue)value).ToInt32();
            }

            Value = value == null ? "" : value.ToString();

            // Mirror of GetEmptyValue: a stored 0 on a null-as-zero field shows as no selection.
            if (RealNullAsZero && Value == "0")
            {
                Value = string.Empty;
            }
        }

        void Forks.EnterpriseServices.DataForm.IDFFieldEditor.ApplyValueToUI(object value)
        {
            ApplyValueToUI(value);
        }

        public object GetValueFromUI()
        {
            // When free text is allowed, the typed DisplayValue is converted to the field type,
            // empty giving null; otherwise the selected Value is validated and converted.
            if (!SelectionOnly)
            {
                if (String.IsNullOrEmpty(DisplayValue))
                    return null;
                return Forks.Utils.Converter.ChangeType(DisplayValue, DFField.FieldType);
            }
            return DFField.ValidAndConvert(Value);
        }

        public Forks.EnterpriseServices.DataForm.IDFField DFField
        {
            get { Forks.Utils.PCheck.IsNotNull(mDFField, "DFField属性没有初始化"); return mDFField; }
            // Assigning the field also copies its Width, EnableInputArgument and DFDisplayField
            // extension properties onto the control.
            set
            {
                mDFField = value;
                string w;
                if (AggregateControl.GetExtProp<string>(mDFField, "Width", out w))
                    Width = Unit.Parse(w);
                bool e;
                if (AggregateControl.GetExtProp<bool>(mDFField, "EnableInputArgument", out e))
                    EnableInputArgument = e;
                string d;
                // A DFDisplayField set before DFField is kept; the field's extension value is used
                // only when none is set.
                if (DFDisplayField.Length == 0 &&  AggregateControl.GetExtProp<string>(mDFField, "DFDisplayField", out d)) {
                    DFDisplayField = d;
                }
            }
        }

        #region IQBEInput 成员

        public IQBELink CreateDefaultLink()
        {
            return new WebControls2.QBELinks.DFChoiceBoxLink(this);
        }

        #endregion

        public DFChoiceBox()
        {
        }

        public DFChoiceBox(Forks.EnterpriseServices.DataForm.IDFField dfField)
        {
            // Goes through the DFField setter so the field's extension properties are applied.
            DFField = dfField;
        }
	
	
    }

}
