/*
 * Provides a memo text box with a drop arrow that the client-side drop list fills from
 * MemoInputDataSource.aspx, with the list selected by DataKind. MemoInput builds the text box and
 * arrow as child controls. When editable, it renders them inside a span whose attributes carry the
 * data-source URL, the post-back script and the hex-encoded input argument, and a startup script
 * binds UI.DropList to that span. Read-only mode renders only the HTML-encoded value. DFMemoInfo
 * binds the control to a data-form field: it derives DataKind from the bound class and field name
 * and moves string values between the field and the text box.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Threading;
using Forks.Utils;

namespace FendaVan.WebControls2 {
    public class MemoInput : AggregateControl, ILayoutable {

        private static readonly object ValueChangedEvent = new object();

        /// <summary>
        /// Shared by every instance in the process and incremented with Interlocked, so concurrent
        /// requests get distinct arrow ids.
        /// </summary>
        static int mUniqueCounter;
        string mDataKind = string.Empty;
        private TextBox mValueInput;

        System.Web.UI.WebControls.Unit ILayoutable.PreferWidth {
            // Reserves 20 extra pixels for the drop arrow, so the default 45-pixel width reports
            // 65.
            get { return Unit.Pixel((int)this.Width.Value + 20); }
        }

        private TextBox ValueInput {
            get {
                this.EnsureChildControls();
                return mValueInput;
            }
        }

        public virtual string DataKind {
            get { return mDataKind; }
            set { mDataKind = value; }
        }

        public MemoInput() {
            Width = Unit.Pixel(45);
        }

        public bool Readonly {
            get { return this.GetProp("Readonly", false); }
            set { this.PutProp("Readonly", value, false); }
        }

        public bool AutoPostBack {
            get { return this.GetProp("AutoPostBack", false); }
            // Unlike the other flags, the setter writes ViewState directly rather than going
            // through PutProp.
            set { ViewState["AutoPostBack"] = value; }
        }

        public bool CanEditItem {
            get { return this.GetProp("CanEditItem", true); }
            set { this.PutProp("CanEditItem", value, true); }
        }

        public string InputArgument {
            get { return this.GetProp("Argument", string.Empty); }
            set { this.PutProp("Argument", value, string.Empty); }
        }
        
        public string Value {
            get { return ValueInput.Text; }
            set { ValueInput.Text = value; }
        }

        string mOnClientSelected;
        public string OnClientSelected {
            get { return mOnClientSelected; }
            set { mOnClientSelected = value; }
        }

        protected override void CreateChildControls() {

            // Changes to the text box's text are forwarded to ValueChanged handlers through
            // CallValueChanged.
            mValueInput = new ReadonlyTextBox();
            mValueInput.Width = Width;
            mValueInput.ID = "ArgInput";
            mValueInput.TextChanged += delegate(object sender, EventArgs e) {
                CallValueChanged(e);
            };
            this.Controls.Add(mValueInput);

            // Produces ids such as "M1" and "M1$DropButton" for the arrow span.
            var nameId = "M" + Interlocked.Increment(ref mUniqueCounter);
            string bgId = nameId + "$DropButton";

            int fontSize = 9;
            // The arrow is drawn at 18px instead of 9px on touchscreens.
            if (BrowserContext.Current.IsTouchscreen) fontSize = 18;

            this.Controls.Add(new LiteralControl(
                "<span id='" + bgId + "' style='font-size: " + fontSize + "px; cursor: pointer;position: relative;right: 10px;'>▼</span>"));
        }

        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);

            if (BrowserContext.Current.IsTouchscreen) {
                // On touchscreens, an editable input opens the on-screen keyboard when clicked.
                if (!Readonly) {
                    ValueInput.Attributes["onclick"] = "VKeyboard.OnInputClick();";
                }
            }
        }

        protected override void Render(HtmlTextWriter writer) {
            // Read-only output is a single span with the HTML-encoded value and the ClientID; no
            // child controls, drop-list attributes or startup script are emitted.
            if (Readonly) {
                writer.AddAttribute(
                    HtmlTextWriterAttribute.Id, ClientID);
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.Write(System.Web.HttpUtility.HtmlEncode(Value));
                writer.RenderEndTag();
            } else {

                // Non-HTML5 pages get an HTC behavior URL, while GenScript adds the script binding
                // on HTML5 pages and on browsers that are not IE.
                if (!AspUtil.IsHtml5()) {
                    writer.AddAttribute("innerHtc", Util.GetHtcUrl("DropListPopup.htc"));
                }

                // These attributes are queued before RenderBeginTag, so they land on the outer
                // span that the client drop list reads.
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "dropList");
                writer.AddAttribute("dataSourceUrl", DataSourceUrl);
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
                if (CanEditItem) {
                    writer.AddAttribute("canEditItem", "true");
                    writer.AddAttribute("enableInput", "true");
                }

                string script = OnClientSelected ?? string.Empty;
                // With no OnClientSelected and AutoPostBack on, the script starts with ";"
                // followed by the post-back call for this control.
                if (AutoPostBack) script += ";" + Page.ClientScript.GetPostBackEventReference(this, string.Empty);

                writer.AddAttribute("postBackScript", script);

                writer.AddAttribute("enableInputArgument", "true");
                if (InputArgument.Length != 0)
                    writer.AddAttribute("argument", Encode(InputArgument));



                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                // Renders the text box and arrow inside the span.
                base.Render(writer);
                writer.RenderEndTag();

                GenScript();
            }
        }

        private void GenScript() {
            if (AspUtil.IsHtml5() || !AspUtil.IsIE()) {
                var s = "new UI.DropList($ID('" + ClientID + "'));";
                Page.ClientScript.RegisterStartupScript(Page.GetType(), ClientID, s.ToString(), true);
            }
        }


        /// <summary>
        /// Writes "0x" followed by two lowercase hex digits per UTF-16 little-endian byte, so "ab"
        /// gives "0x61006200".
        /// </summary>
        internal static string Encode(string s) {
            var bytes = Encoding.Unicode.GetBytes(s);
            var sb = new StringBuilder("0x", 2 + s.Length * 2);
            foreach (byte b in bytes) {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // The drop frame is registered on every load, whether or not the control is read-only.
            ChoiceBox.RegisterDropFrame(Page);
        }

        public event EventHandler ValueChanged {
            add { Events.AddHandler(ValueChangedEvent, value); }
            remove { Events.RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>
        /// A handler exception is passed to the page's OnException when the page implements
        /// IServerPage; otherwise it is rethrown.
        /// </summary>
        void CallValueChanged(EventArgs e) {
            var eh = (EventHandler)Events[ValueChangedEvent];
            if (eh != null) {
                try {
                    eh(this, e);
                } catch (Exception ex) {
                    var iPage = Page as IServerPage;
                    if (iPage != null) iPage.OnException(ex);
                    else throw;
                }
            }
        }

        string mSubSystem;
        public string SubSystem {
            get { return mSubSystem; }
            set { mSubSystem = value; }
        }


        string DataSourceUrl {
            get {
                // The default is the application root; when SubSystem is set, the path becomes "~"
                // followed by SubSystem and is resolved through AspUtil.ToGlobal. In both cases
                // the data kind is appended as the dataKind query parameter, encoded by
                // ChoiceBox.Encode.
                var url = AspUtil.ApplicationPath + @"MemoInputDataSource.aspx";
                if (!string.IsNullOrEmpty(SubSystem)) {
                    url = AspUtil.ToGlobal(@"~" + SubSystem + @"/MemoInputDataSource.aspx");
                }
                return url + "?dataKind=" + ChoiceBox.Encode(DataKind);
            }
        }
    }






    /// <summary>
    /// DFField must be set, either through the constructor or the property, before DataKind,
    /// binding or validation is used, because its getter fails when the field is unset.
    /// </summary>
    public class DFMemoInfo : MemoInput, Forks.EnterpriseServices.DataForm.IDFFieldEditor, Forks.EnterpriseServices.DataForm.IDFEditable, IQBEInput, Forks.EnterpriseServices.DataForm.IDFSensitive {
        protected Forks.EnterpriseServices.DataForm.IDFField mDFField;

        public DFMemoInfo() {

        }

        public DFMemoInfo(Forks.EnterpriseServices.DataForm.IDFField field) {
            DFField = field;
        }

        public override string DataKind {
            get {
                // When no kind is set, it is derived and stored as the class full name, an
                // underscore and the field name; for example, class A.B.Order with field Memo
                // gives "A.B.Order_Memo". This works only when the field belongs to a DFInfo.
                if (string.IsNullOrEmpty(base.DataKind)) {
                    var df = DFField.DFInfo as Forks.EnterpriseServices.DataForm.DFInfo;
                    PCheck.IsNotNull(df, "DFMemoInfo只能绑定到DF对象上，而不能绑定到DFDataTable上(" + DFField.Name + ")");
                    base.DataKind = df.DFClass.FullName + "_" + DFField.Name;
                }
                return base.DataKind;
            }
        }

        #region IQBEInput Members

        public FendaVan.WebControls2.IQBELink CreateDefaultLink() {
            return new MemoLink(this);
        }

        #endregion

        /// <summary>
        /// A query-by-example link over the control, where an empty or null text counts as no
        /// condition.
        /// </summary>
        class MemoLink : IQBELink {
            DFMemoInfo input;

            public MemoLink(DFMemoInfo input) {
                this.input = input;
            }

            #region IQBELink Members

            public System.Web.UI.Control Control {
                get { return input; }
            }

            public bool IsEmpty {
                get { return string.IsNullOrEmpty(input.Value); }
            }

            public object Value {
                get { return input.Value; ; }
            }

            #endregion
        }

        #region IDFFieldEditor Members

        public void ApplyToUI(object dfObject) {
            ApplyValueToUI(DFField.GetValue(dfObject));
        }

        public void GetFromUI(object dfObject) {
            // Uses the Readonly seen through the editor interface and skips writing back when it
            // is true; otherwise the text is validated and set on the object.
            if (((Forks.EnterpriseServices.DataForm.IDFFieldEditor)this).Readonly) return;

            DFField.ValidateAndSet(dfObject, Value);
        }

        /// <summary>
        /// Performs the same validation as GetValueFromUI but discards the converted value, so only
        /// a thrown failure matters.
        /// </summary>
        public void ValidInput() {
            DFField.ValidAndConvert(Value);
        }

        #endregion

        private void ApplyValueToUI(object value) {
            // Only null or string values are accepted; any other type fails with a message naming
            // the field.
            PCheck.IsTrue(value == null || value is string, "DFMemoInfo绑定的属性必须是string类型。prop:{0}", DFField.Name);
            Value = (string)value;
        }

        void Forks.EnterpriseServices.DataForm.IDFFieldEditor.ApplyValueToUI(object value) {
            ApplyValueToUI(value);
        }

        public object GetValueFromUI() {
            return DFField.ValidAndConvert(Value);
        }

        #region IDFSensitive Members

        public Forks.EnterpriseServices.DataForm.IDFField DFField {
            get { 
                PCheck.IsNotNull(mDFField, "DFField没初始化");
                return mDFField; 
            }
            set { mDFField = value; }
        }

        #endregion
    }
}
