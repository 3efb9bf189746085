/*
 * Drop-down choice control whose list runs in client script. On the server it builds child inputs:
 * a hidden field for the chosen code, a hidden code argument, a text or hidden input for typed
 * arguments, and, with the multi-selection viewer, a separate read-only name box. Render wraps
 * them in a span whose attributes (data source URL, hit URL, flags, hex-encoded argument) set up
 * the client drop list. The client drop list is created by a startup script, or by an HTC behavior
 * on older IE. When the hidden code field changes on postback, SelectedValueChanged is raised.
 * Boolean options are packed into one BitVector32 stored through GetProp/PutProp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using FendaVan.WebControls2.ChoiceBoxes;
using Forks.Utils;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// Value holds the chosen code, and GetValues splits it on '|' when several are chosen.
    /// DisplayValue holds the shown name.
    /// </summary>
    [ToolboxData("<{0}:ChoiceBox runat=server ></{0}:ChoiceBox>")]
    public class ChoiceBox : AggregateControl, ILayoutable
    {
        /// <summary>
        /// Shared by every instance in the process and incremented with Interlocked, so each drop
        /// button gets a distinct ID even when requests run at the same time.
        /// </summary>
        static int mUniqueCounter;

        /// <summary>
        /// Set by SetDFContainerParameters. OnPreRender turns it into the OnBeforeDrop script
        /// unless CodeArgumentReferenceTo is set.
        /// </summary>
        DFContainerParameter mDFContainerParameter;

        /// <summary>
        /// Holds Value. Its ValueChanged event, raised on postback, is the source of
        /// SelectedValueChanged.
        /// </summary>
        HiddenField mCodeInput;
        IValuedControl mCodeArgumentInput;
        IValuedControl mInputArgumentInput;
        /// <summary>
        /// Points at its own read-only text box when EnableMultiSelectionViewer is on. Otherwise it
        /// points at the same control as mInputArgumentInput.
        /// </summary>
        IValuedControl mNameInput;

        /// <summary>
        /// Focusing is put off: the flag makes OnPreRender register a script that focuses the text
        /// input. It has no effect when there is no text input.
        /// </summary>
        public override void Focus()
        {
            mFocus = true;
        }

        public string PlaceHolder { get; set; }

        public void Clear()
        {
            // DisplayValue is cleared first and Value second. Both go through accessors that
            // create the child controls if needed.
            Value = DisplayValue = string.Empty;
        }

        private bool mFocus = false;

        public string DialogUrl { get; set; }

        public void Fill(string value, string displayValue)
        {
            this.Value = value;
            this.DisplayValue = displayValue;
        }

        /// <summary>
        /// A plain field, not view state, so it must be set again on each request before
        /// CreateChildControls runs, because it decides whether ArgInput is a text box or a hidden
        /// field.
        /// </summary>
        public bool HiddenTextInput = false;

        /// <summary>
        /// 带排序的是否启用,默认为true
        /// </summary>
        bool? mSmartOrderEnabled;

        private string mDataKind = string.Empty;

        public ChoiceBox()
        {
            // With the default 45 px, PreferWidth reports 65 px, leaving 20 px for the drop arrow.
            this.Width = Unit.Pixel(45);
        }

        public ChoiceBox(string dataKind)
            : this()
        {
            this.DataKind = dataKind;
        }

        #region ILayoutable Members

        Unit ILayoutable.PreferWidth
        {
            get
            {
                return Unit.Pixel((int)Width.Value + 20);
            }
        }

        #endregion

        private T CreateChildControl<T>(string id) where T : Control, new()
        {
            T ctl = new T();
            ctl.ID = id;
            Controls.Add(ctl);
            return ctl;
        }

        /// <summary>
        /// The fixed child IDs matter: OnPreRender looks up "ArgInput" by ID. The controls are
        /// added in this order: code field, code argument, optional name box, argument input,
        /// optional replacement control, then the drop arrow.
        /// </summary>
        protected override void CreateChildControls()
        {
            mCodeInput = CreateChildControl<HiddenField>("CodeInput");
            // Exceptions that reach here, including ones rethrown by CallSelectedValueChanged, are
            // shown to the user as an alert instead of ending the request.
            mCodeInput.ValueChanged += delegate(object sender, EventArgs e)
            {
                try
                {
                    this.CallSelectedValueChanged(e);
                }
                catch (Exception ex)
                {
                    AspUtil.Alert(this.Page, ex.Message, true);
                }

            };
            mCodeArgumentInput = CreateChildControl<HiddenFieldValuedControl>("Argument2Input");

            TextBoxValuedControl nameInput = null;
            // The viewer flag is read only at creation time, so changing it later does not add or
            // remove the name box.
            if (this.EnableMultiSelectionViewer)
            {
                nameInput = CreateChildControl<TextBoxValuedControl>("NameInput");
                nameInput.Attributes["autocomplete"] = "off";
                nameInput.Width = this.Width;
                nameInput.ReadOnly = true;
                mNameInput = nameInput;
            }

            TextBoxValuedControl input;
            if (!this.HiddenTextInput)
            {
                input = CreateChildControl<TextBoxValuedControl>("ArgInput");
                input.Width = this.Width;
                if (!string.IsNullOrEmpty(this.PlaceHolder))
                {
                    input.Attributes["placeholder"] = this.PlaceHolder;
                }
                input.Attributes["autocomplete"] = "off";
                this.mInputArgumentInput = input;
            }
            else
            {
                // With HiddenTextInput, typed arguments live in a hidden field, and
                // TextInputReplacedControl, if set, is shown in its place.
                this.mInputArgumentInput = CreateChildControl<HiddenFieldValuedControl>("ArgInput");
            }

            // Without the viewer, DisplayValue and the argument text share one control, so setting
            // either overwrites the other.
            if (!this.EnableMultiSelectionViewer)
                mNameInput = mInputArgumentInput;
            if (HiddenTextInput && TextInputReplacedControl != null)
            {
                Controls.Add(TextInputReplacedControl);
            }

            // Produces IDs such as "C7$DropButton". The number depends on how many controls the
            // process has built, so it differs between requests.
            string dropButtonID = "C" + Interlocked.Increment(ref mUniqueCounter) + "$DropButton";
            // When the text box is visible, the arrow is pulled 12 px left so that it sits over
            // the box's right end.
            string right = HiddenTextInput ? "" : "position: relative;right: 12px;color:black;";
            Controls.Add(new LiteralControl(
                "<span unselectable=\"on\" id='" + dropButtonID + "' style='font-size: 9px; cursor: pointer;" + right + "'>▼</span>"));
        }

        public Control TextInputReplacedControl { get; set; }

        /// <summary>
        /// Registered under the ChoiceBox type and the key "frame", so a page with many ChoiceBoxes
        /// still gets a single shared drop-down iframe.
        /// </summary>
        internal static void RegisterDropFrame(System.Web.UI.Page p)
        {
            string dropFrame = "<iframe id='__dropList' "
                + "style='position:absolute; display:none; z-index:1000;"
                + "width: 300px; ' "
                + "src='about:blank' ></iframe>";
            p.ClientScript.RegisterClientScriptBlock(typeof(ChoiceBox), "frame",  dropFrame, false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RegisterDropFrame(this.Page);
        }

        public String ClientVariable { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // The lookup yields null when ArgInput is not a TextBoxValuedControl. In that case
            // neither width sync nor focus is applied.
            TextBoxValuedControl input = this.FindControl("ArgInput") as TextBoxValuedControl;
            if (input != null)
            {
                // Width may have changed after the children were created, so it is copied again
                // just before rendering.
                input.Width = Width;
                if (mFocus)
                {
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(),
                        "focus",
                        string.Format("$ID('{0}').focus();", input.ClientID),
                        true);
                }
            }
            if (!string.IsNullOrEmpty(this.ClientVariable))
            {
                // A new Guid key keeps each registration distinct, so every control with a
                // ClientVariable gets its own variable line.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(),
                    Guid.NewGuid().ToString(),
                    String.Format("var {0}=document.getElementById('{1}');", this.ClientVariable, this.ClientID),
                   true);

            }

            // A referenced control wins over DF container parameters. Either way, any OnBeforeDrop
            // set by the caller is replaced. The script takes the referenced element's value, or
            // its behind object's get_value() when it has no value property.
            if (this.CodeArgumentReferenceTo != null)
            {
                this.OnBeforeDrop = "var ref = window.document.getElementById('"
                    + this.CodeArgumentReferenceTo.ClientID
                    + "');if(typeof(ref.value)!='undefined'){this.codeArgument = ref.value;}else if(ref.behind){this.codeArgument = ref.behind.get_value();};";
            }
            else if (this.mDFContainerParameter != null)
            {
                this.OnBeforeDrop = "this.codeArgument=" + this.mDFContainerParameter.ToString() + ";";
            }
        }

        /// <summary>
        /// Builds a client call such as __DFContainer.getQueryString(["a","b"],{"a":"x"}). The
        /// second argument is written only when Rename is not null, and ParameterNames must not be
        /// null.
        /// </summary>
        class DFContainerParameter
        {
            public string ClientName { get; set; }

            public IList<string> ParameterNames { get; set; }

            public Dictionary<string, string> Rename { get; set; }

            public override string ToString()
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(ClientName);
                builder.Append(".");
                builder.Append("getQueryString(");
                builder.Append("[");
                builder.Append(string.Join(",", (from item in ParameterNames
                                                 select "\"" + item + "\"").ToArray()));
                builder.Append("]");

                if (Rename != null)
                {
                    builder.Append(",");
                    builder.Append("{");
                    builder.Append(string.Join(",", (from item in Rename
                                                     select
                                    string.Format("\"{0}\":\"{1}\"", item.Key, item.Value)

                                ).ToArray()));
                    builder.Append("}");
                }
                builder.Append(")");
                return builder.ToString();
            }
        }

        public void SetDFContainerParameters(IList<string> parameterNames , string clientDFContainer = "__DFContainer",
            Dictionary<string, string> rename = null)
        {
            this.mDFContainerParameter = new DFContainerParameter
            {
                ClientName = clientDFContainer,
                ParameterNames = parameterNames,
                Rename = rename
            };
        }

        /// <summary>
        /// OnClientSelected runs first, followed by the postback call when AutoPostBack is on. With
        /// no client handler and AutoPostBack off, the script is empty and Render writes no
        /// attribute.
        /// </summary>
        private string PostBackScript
        {
            get
            {
                string script = OnClientSelected ?? string.Empty;
                if (AutoPostBack)
                    script += ";" + Page.ClientScript.GetPostBackEventReference(this, string.Empty); ;
                return script;
            }
        }

        /// <summary>
        /// Kept in ViewState apart from the bit flags. An unset value converts to false.
        /// </summary>
        public Boolean ClientReadonly
        {
            get { return Convert.ToBoolean(ViewState["ClientReadonly"]); }
            set { ViewState["ClientReadonly"] = value; }
        }

        /// <summary>
        /// Every attribute must be added before RenderBeginTag so that it lands on the outer span
        /// that the client drop list reads.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (Readonly || ClientReadonly)
                writer.AddAttribute("readonly", "true");
            if (EnableMultiSelection)
            {
                writer.AddAttribute("enableMultiSelection", "true");
                if (this.EnableMultiSelectionViewer)
                    writer.AddAttribute(HtmlTextWriterAttribute.Style, "Width:" + (this.Width.Value * 2 + 10));
            }

            if (OnBeforeDrop != null)
                writer.AddAttribute("onbeforedrop", OnBeforeDrop);

            // Older IE gets the HTC behavior URL. Other browsers get the UI.DropList startup
            // script from GenScript.
            if (!AspUtil.IsHtml5())//ie
            {
                writer.AddAttribute("innerHtc", Util.GetHtcUrl("DropListPopup.htc"));
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Class, "dropList");

            writer.AddAttribute("dataSourceUrl", DataSourceUrl);
            writer.AddAttribute("hitUrl", HitUrl);
            writer.AddAttribute("dialogUrl", this.DialogUrl);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);

            if (EnableTopItem)
                writer.AddAttribute("enableNull", "true");

            if (EnableInputArgument)
                writer.AddAttribute("enableInputArgument", "true");

            if (!SelectionOnly)
                writer.AddAttribute("enableInput", "true");

            if (!string.IsNullOrEmpty(DataKind))
            {
                writer.AddAttribute("dataKind", this.DataKind);
            }

            string script = PostBackScript;
            if (script.Length != 0)
                writer.AddAttribute("postBackScript", script);

            // The argument is hex-encoded by Encode before it is written, so any characters pass
            // through the attribute unchanged.
            if (InputArgument.Length != 0)
                writer.AddAttribute("argument", Encode(InputArgument));


            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            base.Render(writer);
            writer.RenderEndTag();

            GenScript();

        }

        private void GenScript()
        {
            // Uses the same browser test as Render, which registers the script exactly when no HTC
            // behavior URL was written.
            if (AspUtil.IsHtml5() || !AspUtil.IsIE())
            {
                var script = "new UI.DropList($ID('" + this.ClientID + "'));";
                Page.ClientScript.RegisterStartupScript(Page.GetType(),
                  this.ClientID, script.ToString(), true);
            }

        }

        /// <summary>
        /// e.g.:
        /// /ls
        /// </summary>
        public String SubSystem { get; set; }

        protected virtual string DataSourceUrl
        {
            get
            {
                // With SubSystem "/ls" the base becomes the global form of
                // "~/ls/ChoiceBoxDataSource.aspx". The smart-order flag and the hex-encoded
                // DataKind are always added, and the page size only when it is set.
                string url = AspUtil.ApplicationPath + "ChoiceBoxDataSource.aspx";
                if (!string.IsNullOrEmpty(this.SubSystem))
                {
                    url = AspUtil.ToGlobal("~" + this.SubSystem + "/ChoiceBoxDataSource.aspx");
                }
                url = AspUtil.AddParamToUrl(url, "smartOrderEnabled",
                    this.SmartOrderEnabled.ToString());
                url = AspUtil.AddParamToUrl(url, "dataKind",
                    Encode(this.DataKind));
                if (this.PageSize != null)
                {
                    url = AspUtil.AddParamToUrl(url, "pageSize",
                        this.PageSize.ToString());
                }
                return url;
            }
        }

        public int? PageSize { get; set; }

        /// <summary>
        /// A missing config entry means true. Any other entry is cast to bool.
        /// </summary>
        private static bool DropListSmartOrder
        {
            get
            {
                object result = Config.Current["DropListSmartOrder"];
                return result == null || (bool)result;
            }
        }

        public bool SmartOrderEnabled
        {
            get
            {
                // An explicit setting on the control wins. Otherwise the config value applies.
                return this.mSmartOrderEnabled == null ? DropListSmartOrder
                    : this.mSmartOrderEnabled.Value;
            }
            set
            {
                this.mSmartOrderEnabled = value;
            }
        }

        protected virtual string HitUrl
        {
            get
            {
                return AspUtil.ApplicationPath + "DropListOnSelect.aspx";
            }
        }

        /// <summary>
        /// These accessors create the child controls on demand, so Value, DisplayValue and
        /// CodeArgument can be used before the normal creation point.
        /// </summary>
        HiddenField CodeInput
        {
            get
            {
                this.EnsureChildControls();
                return mCodeInput;
            }
        }

        IValuedControl CodeArgumentInput
        {
            get
            {
                this.EnsureChildControls();
                return mCodeArgumentInput;
            }
        }

        IValuedControl NameInput
        {
            get
            {
                this.EnsureChildControls();
                return mNameInput;
            }
        }

        #region Model

        public String Value
        {
            get { return this.CodeInput.Value; }
            set { this.CodeInput.Value = value; }
        }

        /// <summary>
        /// Empty parts are dropped. For example, "a||b|" gives ["a","b"], and an empty Value gives
        /// an empty array.
        /// </summary>
        public String[] GetValues()
        {
            return Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public String DisplayValue
        {
            get { return this.NameInput.Value; }
            set { this.NameInput.Value = value; }
        }
        #endregion

        [DefaultValue("")]
        public virtual String DataKind
        {
            get { return this.mDataKind; }
            set { this.mDataKind = value; }
        }

        public String OnClientSelected { get; set; }

        public String OnBeforeDrop { get; set; }

        /// <summary>
        /// Each CreateMask call returns the next bit after the one given, so the masks are 1, 2, 4,
        /// 8, 16, 32 and 64 in declaration order.
        /// </summary>
        static readonly int SelectionOnlyBit = BitVector32.CreateMask();
        static readonly int AutoPostBackBit = BitVector32.CreateMask(SelectionOnlyBit);
        static readonly int EnabledBit = BitVector32.CreateMask(AutoPostBackBit);
        static readonly int EnableInputArgumentBit = BitVector32.CreateMask(EnabledBit);
        static readonly int ReadonlyBit = BitVector32.CreateMask(EnableInputArgumentBit);
        static readonly int EnableMultiSelectionBit = BitVector32.CreateMask(ReadonlyBit);
        static readonly int EnableMultiSelectionViewerBit = BitVector32.CreateMask(EnableMultiSelectionBit);

        /// <summary>
        /// Stored inverted, so the default word 0 means SelectionOnly is true. Setting it to false
        /// sets bit 1.
        /// </summary>
        public Boolean SelectionOnly
        {
            get { return !this.BoolProps[SelectionOnlyBit]; }
            set { this.SetBoolProp(SelectionOnlyBit, !value); }
        }

        public Boolean Readonly
        {
            get { return this.BoolProps[ReadonlyBit]; }
            set { this.SetBoolProp(ReadonlyBit, value); }
        }

        public Boolean EnableInputArgument
        {
            get { return this.BoolProps[EnableInputArgumentBit]; }
            set { this.SetBoolProp(EnableInputArgumentBit, value); }
        }

        public Boolean AutoPostBack
        {
            get { return this.BoolProps[AutoPostBackBit]; }
            set { this.SetBoolProp(AutoPostBackBit, value); }
        }
        /// <summary>
        /// Kept under its own view-state key rather than in the packed flags.
        /// </summary>
        [DefaultValue(false)]
        public virtual Boolean EnableTopItem
        {
            get { return this.GetProp("EnableTopItem", false); }
            set { this.ViewState["EnableTopItem"] = value; }
        }

        public Boolean Enabled
        {
            get { return this.BoolProps[EnabledBit]; }
            set { this.SetBoolProp(EnabledBit, value); }
        }

        public Boolean EnableMultiSelection
        {
            get { return this.BoolProps[EnableMultiSelectionBit]; }
            set { this.SetBoolProp(EnableMultiSelectionBit, value); }
        }

        public Boolean EnableMultiSelectionViewer
        {
            get { return this.BoolProps[EnableMultiSelectionViewerBit]; }
            set { this.SetBoolProp(EnableMultiSelectionViewerBit, value); }
        }

        /// <summary>
        /// BitVector32 is a struct, so this returns a copy. Changes must go through SetBoolProp,
        /// which reads the word, changes one bit and stores the whole int back.
        /// </summary>
        private BitVector32 BoolProps
        {
            get { return new BitVector32(this.GetProp<int>("BoolProps", 0)); }
        }

        private void SetBoolProp(Int32 bit, Boolean value)
        {
            BitVector32 props = this.BoolProps;
            props[bit] = value;
            this.PutProp("BoolProps", props.Data, 0);
        }

        public string InputArgument
        {
            get { return this.GetProp<string>("Argument", string.Empty); }
            set { this.PutProp("Argument", value, string.Empty); }
        }

        public String CodeArgument
        {
            get { return this.CodeArgumentInput.Value; }
            set { this.CodeArgumentInput.Value = value; }
        }

        public Control CodeArgumentReferenceTo { get; set; }

        public Boolean IsEmpty
        {
            get { return string.IsNullOrEmpty(Value); }
        }

        #region service callback 
        static readonly object SelectedValueChangedEvent = new object();
        #endregion

        /// <summary>
        /// Writes the UTF-16 little-endian bytes as lowercase hex after "0x". For example, "Ab" has
        /// the bytes 41 00 62 00 and becomes "0x41006200".
        /// </summary>
        internal static string Encode(string s)
        {
            var data = Encoding.Unicode.GetBytes(s);
            var sb = new StringBuilder("0x",2+s.Length*2);//sqlserver style 
            foreach (byte b in data)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>
        /// Handlers are kept in the control's Events list under a static key, so the event costs no
        /// field per instance.
        /// </summary>
        public event EventHandler SelectedValueChanged
        {
            add
            {
                base.Events.AddHandler(ChoiceBox.SelectedValueChangedEvent, value);
            }
            remove
            {
                base.Events.RemoveHandler(ChoiceBox.SelectedValueChangedEvent, value);
            }
        }

        /// <summary>
        /// A handler's exception goes to the page's OnException when the page implements
        /// IServerPage. Otherwise it is rethrown, and the CodeInput delegate turns it into an
        /// alert.
        /// </summary>
        private void CallSelectedValueChanged(EventArgs e)
        {
            var handler = (EventHandler)this.Events[SelectedValueChangedEvent];
            if (handler != null)
            {
                try
                {
                    handler(this, e);
                }
                catch (Exception ex)
                {
                    var sPage = this.Page as IServerPage;
                    if (sPage != null)
                        sPage.OnException(ex);
                    else
                        throw;
                }
            }
        }
    }
}
