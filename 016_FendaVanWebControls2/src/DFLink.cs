/*
 * Renders a bound value as an anchor whose onclick calls OpenFullScreen with Url joined to that
 * value, and supplies two literal controls that show text. DFLink reads its link value, its
 * display text and, optionally, its Url from a data object in ApplyToUI. It keeps them in
 * ViewState and reads them back in Render, and it never writes to the object.
 * PersistedLiteralControl keeps its Text in ViewState and writes it as is, while DFLiteralControl
 * HTML-encodes the text and fills it from its bound field.
 */
using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;

using Forks.EnterpriseServices.DataForm;
using Forks.Utils;

namespace FendaVan.WebControls2 {
    /// <summary>
    /// 将一个值变成网站上的一个链接
    /// </summary>
    public class DFLink : DFControl, IDFFieldEditor {
        /// <summary>
        /// Optional field whose display string becomes the anchor text; when it is null, the fixed
        /// Text is shown instead.
        /// </summary>
        private IDFField mTextField;
        public IDFField TextField {
            get { return mTextField; }
            set { mTextField = value; }
        }
        /// <summary>
        /// Field holding a named value whose type names an IUrlGetter; when it is set, ApplyToUI
        /// replaces Url from it.
        /// </summary>
        private IDFField mLinkTypeField;
        public IDFField LinkTypeField {
            get { return mLinkTypeField; }
            set { mLinkTypeField = value; }
        }

        /// <summary>
        /// Kept in ViewState, so a Url set by a constructor or by SetUrlFromLinkField survives
        /// postbacks.
        /// </summary>
        public string Url {
            get { return ((string)(ViewState["Url"])); }
            set { ViewState["Url"] = value; }
        }
        /// <summary>
        /// Plain field, not ViewState, so it holds only for the request in which it is set; Render
        /// uses it only when TextValue is null.
        /// </summary>
        private string mText;
        public string Text {
            get { return mText; }
            set { mText = value; }
        }

        /// <summary>
        /// String form of the bound field's value; null makes Render leave out the onclick handler.
        /// </summary>
        private string LinkValue {
            get { return ((string)(ViewState["LinkValue"])); }
            set { ViewState["LinkValue"] = value; }
        }
        private String TextValue {
            get { return ((string)(ViewState["TextValue"])); }
            set { ViewState["TextValue"] = value; }
        }


        /// <summary>
        /// 创建一个根据model值动态组合MemberUrl的链接.
        /// </summary>
        public DFLink(string text, IDFField textField, IDFField linkField, IDFField linkTypeField) : this(textField, linkField, linkTypeField) {
            this.Text = text;
        }
        /// <summary>
        /// 创建一个根据model值动态组合MemberUrl的链接.
        /// </summary>
        public DFLink(IDFField textField, IDFField linkField, IDFField linkTypeField) {
            // textField may be null here; the fixed text, if there is one, comes from the longer
            // overload.
            PCheck.IsNotNullA(linkField, "linkField");
            PCheck.IsNotNullA(linkTypeField, "linkTypeField");

            this.TextField = textField;
            this.DFField = linkField;
            // No Url is set here, so it stays unset until ApplyToUI reads it from linkTypeField.
            this.mLinkTypeField = linkTypeField;
        }

        /// <summary>
        /// 创建一个根据model值动态组合MemberUrl的链接.
        /// </summary>
        public DFLink(string url, IDFField textField, IDFField linkField) {
            PCheck.IsNotNullA(url, "url");
            PCheck.IsNotNullA(textField, "textField");
            PCheck.IsNotNullA(linkField, "linkField");

            this.Url = url;
            this.DFField = linkField;
            this.TextField = textField;
        }
        /// <summary>
        /// 创建一个根据model值动态组合MemberUrl的链接.
        /// </summary>
        public DFLink(string url, string text, IDFField linkField) {
            PCheck.IsNotNullA(url, "url");
            PCheck.IsNotNullA(text, "text");
            PCheck.IsNotNullA(linkField, "linkField");

            this.Text = text;
            this.DFField = linkField;
            this.Url = url;
        }

        protected override void Render(HtmlTextWriter writer) {
            // The handler builds the address as the resolved Url plus the encoded LinkValue, adds
            // a timestamp and escapes the result for the JavaScript string literal; href stays '#'
            // so the click does not navigate on its own.
            if (this.LinkValue != null)
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "javascript:OpenFullScreen('" + HttpUtility.JavaScriptStringEncode(AspUtil.AddTimeStampToUrl(
                    this.ResolveClientUrl(this.Url) + HttpUtility.HtmlEncode(this.LinkValue))) + "')");

            writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            // TextValue wins over Text when both are set, and the chosen text is encoded before it
            // is written.
            writer.Write(HttpUtility.HtmlEncode(this.TextValue ?? this.Text));
            writer.RenderEndTag();
        }

        #region IDFFieldEditor 成员

        /// <summary>
        /// The link value is read first and the text second; Url is replaced last, and only when a
        /// link type field exists.
        /// </summary>
        public void ApplyToUI(object dfObject) {
            this.ApplyValueToUI(this.DFField.GetValue(dfObject));

            if (this.TextField != null)
                this.TextValue = this.TextField.ToDisplayString(dfObject);

            if (this.LinkTypeField != null)
                this.SetUrlFromLinkField(this.LinkTypeField.GetValue(dfObject));

        }
        /// <summary>
        /// Null leaves Url as it was. A non-null value must be a named value type: its out type is
        /// created with a parameterless constructor and must implement IUrlGetter, or the cast
        /// throws. Any other value throws ApplicationException carrying the value's text.
        /// </summary>
        private void SetUrlFromLinkField(object val) {
            if (val == null)
                return;

            Type type;
            if (!NamedValue.IsNamedValueType(val.GetType(), out type))
                throw new ApplicationException(val.ToString());
            IUrlGetter urlGetter = (IUrlGetter)Activator.CreateInstance(type);
            this.Url = urlGetter.GetUrl((INamedValue)val);
        }

        /// <summary>
        /// Display-only: nothing is written back to the object, and there is no input to check.
        /// </summary>
        public void GetFromUI(object dfObject) {
        }

        public void ValidInput() {
        }

        private void ApplyValueToUI(object value) {
            if (value == null)
                this.LinkValue = null;
            else
                this.LinkValue = value.ToString();

        }
        void IDFFieldEditor.ApplyValueToUI(object value) {
            ApplyValueToUI(value);
        }

        object IDFFieldEditor.GetValueFromUI() {
            throw new NotSupportedException("DFLink不支持输入");
        }

        /// <summary>
        /// Always reports read-only, and assignments are ignored.
        /// </summary>
        bool IDFFieldEditor.Readonly {
            get {
                return true;
            }
            set {
            }
        }
        #endregion
    }



    /// <summary>
    /// 字面控件
    /// </summary>
    public class PersistedLiteralControl : System.Web.UI.Control, ITextControl {
        /// <summary>
        /// Stored in ViewState, so the text is kept across postbacks without being assigned again.
        /// </summary>
        public string Text {
            get { return ((string)(ViewState["Text"])); }
            set { ViewState["Text"] = value; }
        }

        protected override void Render(HtmlTextWriter writer) {
            // Written without encoding, so Text must already be HTML.
            writer.Write(Text);
        }
    }

    /// <summary>
    /// 字面dfengine控件
    /// </summary>
    public class DFLiteralControl : PersistedLiteralControl, IDFFieldEditor {
        /// <summary>
        /// Stored and returned, but not consulted when rendering.
        /// </summary>
        private bool mReadonly;

        protected override void Render(HtmlTextWriter writer) {
            writer.Write(HttpUtility.HtmlEncode(Text));
        }
        #region IDFFieldEditor 成员

        /// <summary>
        /// Null becomes an empty string, so Render writes nothing for it.
        /// </summary>
        public void ApplyValueToUI(object value) {
            if (value == null) {
                this.Text = "";
            } else {
                this.Text = value.ToString();
            }
        }

        public object GetValueFromUI() {
            throw new NotSupportedException("DFLiteralControl不支持输入");
        }

        public bool Readonly {
            get => mReadonly;
            set => mReadonly = value;
        }


        public void ApplyToUI(object dfObject) {
            // DFField must be assigned first, because this class has no constructor that sets it.
            ApplyValueToUI(this.DFField.GetValue(dfObject));
        }

        public void GetFromUI(object dfObject) {
        }

        public void ValidInput() {
        }

        private IDFField mDFField;
        public IDFField DFField {
            get => mDFField;
            set => mDFField = value;
        }

        #endregion
    }
}
