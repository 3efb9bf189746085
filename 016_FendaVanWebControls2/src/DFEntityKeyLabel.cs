/*
 * Read-only display of an entity key field. The key is loaded from the object and kept in view
 * state. It is rendered as text, usually inside a link to a popup page, and is never written back
 * to the object.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices;
using Forks.Utils;
namespace FendaVan.WebControls2
{
    public class DFEntityKeyLabel : DFControl, IDFFieldEditor
    {
        protected override void Render(HtmlTextWriter writer)
        {
            // A field named ID is shown as a plain span; other key fields link to the popup page,
            // passing the key's 64-bit encoding.
            var enableLink = DFField.Name!="ID";

            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            if (enableLink)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Href,"DFEntityKeyLabelPopup.aspx?id="+Value.ToInt64());
                writer.AddAttribute(HtmlTextWriterAttribute.Target,"DFEntityKeyLabel");
                writer.RenderBeginTag(HtmlTextWriterTag.A);
            }
            else
                writer.RenderBeginTag(HtmlTextWriterTag.Span);

            writer.Write(DFField.ValueToDisplayString(this.Value));
            writer.RenderEndTag();
        }

        private EntityKey Value
        {
            get { return (EntityKey)ViewState["Value"]; }
            set { ViewState["Value"] = value; }
        }

        public void ApplyToUI(object dfObject)
        {
            ApplyValueToUI(DFField.GetValue(dfObject));
        }

        public void GetFromUI(object dfObject)
        {
        }

        public void ValidInput()
        {
            
        }

        private void ApplyValueToUI(object value)
        {
            // Only EntityKey values are accepted; otherwise the check reports the value's type
            // name.
            PCheck.Assert(value is EntityKey, value.GetType().Name);
            this.Value = (EntityKey)value;
        }

        void IDFFieldEditor.ApplyValueToUI(object value)
        {
            ApplyValueToUI(value);
        }

        object IDFFieldEditor.GetValueFromUI()
        {
            throw new System.NotSupportedException("DFValueLabel不支持输入");
        }

        bool IDFFieldEditor.Readonly
        {
            get { return true; }
            // The setter ignores its value, so the container's Readonly changes have no effect on
            // this control.
            set {  }
        }

        public Unit Width
        {
            get { return GetProp("Width", Unit.Empty); }
            set {  ViewState["Width"] = value; }
        }
    }
}
