/*
 * Shows a data-form field's value as read-only text, either alone or inside a span. ApplyToUI
 * turns the bound object's field into a display string and keeps it in view state as Value. Render
 * writes that string later, in the same request or a following one. The editor interfaces are met
 * only in form: reading from the UI does nothing or throws, and Readonly always reports true.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2
{
    public class DFValueLabel : DFControl, IDFFieldEditor, IDFEditable, IDFSensitive, IPostBackDataHandler
    {
        private bool mDisableClientScript;
        private Style mStyle;

        public DFValueLabel()
        {
        }

        public DFValueLabel(IDFField field)
        {
            DFField = field;
        }

        public bool DisableClientScript
        {
            get { return mDisableClientScript; }
            set { mDisableClientScript = value; }
        }

        public bool FormatPlainTextAsHtml { get; set; }

        public string CssClass { get; set; }

        public Style Style
        {
            get
            {
                if (mStyle == null)
                    mStyle = new Style();
                return mStyle;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // With client script disabled, only the text is written, with no span, id, name or
            // style around it.
            if (DisableClientScript)
            {
                RenderText(writer);
            }
            else
            {
                if (!string.IsNullOrEmpty(CssClass))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
                }
                // Tests the field rather than the Style property, because the getter would create
                // an empty Style just to render nothing.
                if (mStyle != null)
                    Style.AddAttributesToRender(writer);
                writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
                writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "dfValueLabel");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                RenderText(writer);
                writer.RenderEndTag();
            }
        }

        private void RenderText(HtmlTextWriter writer)
        {
            // Null and empty values write nothing. With FormatPlainTextAsHtml set, the text goes
            // through AspUtil first; otherwise it is written exactly as stored.
            if (!string.IsNullOrEmpty(Value))
            {
                if (FormatPlainTextAsHtml)
                    writer.Write(AspUtil.FormatPlainTextAsHtml(Value));
                else
                    writer.Write(Value);
            }
        }

        /// <summary>
        /// Kept in view state so the text survives postbacks without ApplyToUI being called again.
        /// </summary>
        internal string Value
        {
            get { return (string)ViewState["Value"]; }
            set { ViewState["Value"] = value; }
        }

        public void ApplyToUI(object dfObject)
        {
            ApplyValueToUI(DFField.ToDisplayString(dfObject));
        }

        public void GetFromUI(object dfObject)
        {
        }

        public void ValidInput()
        {
        }

        object IDFFieldEditor.GetValueFromUI()
        {
            // Editing is not supported, so any caller that reads a value back from this editor
            // gets an ApplicationException.
            throw new ApplicationException("DFValueLabel不支持编辑");
        }

        private void ApplyValueToUI(object value)
        {
            // Null becomes an empty string, so Value is null only before anything has been applied
            // or posted.
            if (value == null)
                Value = "";
            else
                Value = value.ToString();
        }

        void IDFFieldEditor.ApplyValueToUI(object value)
        {
            ApplyValueToUI(value);
        }

        bool IDFFieldEditor.Readonly
        {
            // Always read-only; the setter drops whatever it is given.
            get { return true; }
            set { }
        }

        public Unit Width
        {
            get { return this.GetProp<Unit>("Width", Unit.Empty); }
            set { ViewState["Width"] = value; }
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // Stores whatever was posted under this control's key and returns false, so
            // RaisePostDataChangedEvent is never requested.
            Value = postCollection[postDataKey];
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }
    }
}
