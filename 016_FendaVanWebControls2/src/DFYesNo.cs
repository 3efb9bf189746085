/*
 * Edits a nullable boolean data-form field as a pair of Yes/No radio buttons, or writes its
 * display text when read-only. ApplyToUI copies the bound property into Value, which lives in view
 * state. The browser posts back "Y", "N" or an empty string, which LoadPostData maps to true,
 * false or null. GetFromUI then validates Value and writes it back to the object, unless the
 * control is read-only. CODE_ANALYSIS is defined so that the SuppressMessage attribute further
 * down is kept in the compiled code.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Web.UI;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using Forks.Utils.Collections;

namespace FendaVan.WebControls2
{
    [ToolboxItem(true)]
    public class DFYesNo : DFControl, IDFFieldEditor, IDFEditable, IDFSensitive, IPostBackDataHandler
    {
        /// <summary>
        /// These are the values the radio buttons post, and LoadPostData matches them exactly, case
        /// included.
        /// </summary>
        private const string Yes = "Y";
        private const string No = "N";

        public DFYesNo()
        {
        }

        public string TrueDisplayValue
        {
            get { return this.GetProp<string>("TrueDisplayValue", "是"); }
            set { this.PutProp<string>("TrueDisplayValue", value, "是"); }
        }

        public string FalseDisplayValue
        {
            get { return this.GetProp<string>("FalseDisplayValue", "否"); }
            set { this.PutProp<string>("FalseDisplayValue", value, "否"); }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (Readonly)
            {
                // In read-only mode a null value writes nothing at all.
                if (Value.HasValue)
                    writer.Write(((IDFFieldCore)DFField).ValueToDisplayString(Value.Value));
            }
            else
            {
                // Comparing a bool? to true or false gives false when it is null, so a null Value
                // leaves both buttons unchecked.
                RenderRadio(writer, Yes, TrueDisplayValue, Value == true);
                RenderRadio(writer, No, FalseDisplayValue, Value == false);
            }
        }

        private void RenderRadio(HtmlTextWriter writer, string value, string display, bool @checked)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "radio");
            // Both inputs share the name UniqueID, so only the checked one's value is posted. The
            // ids get a _Y or _N suffix so they stay distinct.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_" + value);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, value);
            if (@checked)
                writer.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
            if (Readonly)
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.WriteEncodedText(display);
            writer.RenderEndTag();
        }

        [DefaultValue(typeof(bool?), "")]
        public bool? Value
        {
            // Null means no choice has been made. The setter stores straight into view state under
            // the same key.
            get { return this.GetProp<bool?>("Value", null); }
            set { ViewState["Value"] = value; }
        }

        [SuppressMessage("Microsoft.Performance", "CA1820:Use String.IsNullOrEmpty")]
        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string postValue = postCollection[postDataKey];
            // Each known value sets Value and returns false, so no change event is raised. Any
            // other value, including a missing one, reaches PCheck.Fail and then the exception
            // below.
            switch (postValue)
            {
                case Yes:
                    Value = true;
                    return false;
                case No:
                    Value = false;
                    return false;
                case "":
                    Value = null;
                    return false;
            }
            PCheck.Fail("");
            throw new ApplicationException("Internal Error: 73bd048e-f999-475e-8c2a-d681196fd7a4");
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            // LoadPostData never returns true, so this method should not be reached.
            PCheck.Fail("RaisePostDataChangedEvent() should not called");
        }

        public bool Readonly
        {
            get { return this.GetProp<bool>("Readonly", false); }
            set { ViewState["Readonly"] = value; }
        }

        public void ApplyToUI(object dfObject)
        {
            ApplyValueToUI(DFField.GetValue(dfObject));
        }

        public void GetFromUI(object dfObject)
        {
            // A read-only control leaves the bound object unchanged.
            if (Readonly)
                return;
            DFField.ValidateAndSet(dfObject, Value);
        }

        public void ValidInput()
        {
            ((IDFFieldCore)DFField).ValidAndConvert(Value);
        }

        private void ApplyValueToUI(object value)
        {
            // The bound property must hold a bool?, boxed as bool or null. Anything else fails the
            // check, and the message carries the field's name.
            PCheck.IsTrue(value == null || value is bool?, "DFYesNo绑定的属性必须是bool?类型。prop:{0}", new object[] { ((INamedItem)DFField).Name });
            Value = (bool?)value;
        }

        void IDFFieldEditor.ApplyValueToUI(object value)
        {
            ApplyValueToUI(value);
        }

        public object GetValueFromUI()
        {
            // Runs the same validation as ValidInput, but returns the converted value instead of
            // discarding it.
            return ((IDFFieldCore)DFField).ValidAndConvert(Value);
        }
    }
}
