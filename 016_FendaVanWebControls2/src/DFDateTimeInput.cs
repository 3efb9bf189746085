/*
 * Date-and-time editor for a nullable DateTime field. Like DFDateInput, it treats disabled as
 * read-only and renders text when read-only. Unlike DFDateInput, it rejects values that are not
 * DateTime and does not write back while read-only.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
namespace FendaVan.WebControls2
{
	public class DFDateTimeInput : DateTimeInput, IDFFieldEditor
	{
        protected IDFField mDFField;

        public DFDateTimeInput()
		{
		}

        public DFDateTimeInput(IDFField field)
		{
			this.DFField = field;
		}

        protected override Unit PreferWidth
        {
            get
            {
                if (this.Readonly)
                {
                    return Unit.Empty;
                }
                else
                {
                    return base.PreferWidth;
                }
            }
        }

        /// <summary>
        /// 设置和获取控件是否是只读的.
        /// </summary>
        public bool Readonly
        {
            get { return !this.Enabled; }
            set { this.Enabled = !value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (this.Readonly)
            {
                if (this.IsValid && !this.IsEmpty)
                    writer.Write(this.Value.Value.ToString(@"yyyy\-MM\-dd HH:mm"));
                else
                    writer.Write("&nbsp;");
            }
            else
                base.Render(writer);
        }

        #region IDFFieldCore Member

        public IDFField DFField
        {
            get
            {
                // Reading DFField before it is assigned fails this check.
                PCheck.IsNotNull(this.mDFField, "DFField没初始化");
                return this.mDFField;
            }
            set
            {
                this.mDFField = value;
            }
        }
        #endregion
        #region IDFEditable Member

        public void ApplyToUI(object dfObject)
        {
            ApplyValueToUI(DFField.GetValue(dfObject));
        }

        public void GetFromUI(object dfObject)
        {
            // A read-only editor leaves the object unchanged, so a disabled input cannot overwrite
            // the stored value.
            if (((IDFFieldEditor)this).Readonly)
                return;
            DFField.ValidateAndSet(dfObject, this.Value);
        }

        public void ValidInput()
        {
            DFField.ValidAndConvert(this.Value);
        }

        #endregion
        private void ApplyValueToUI(Object value)
        {
            // Only null or a DateTime is accepted; any other value fails this check, and the
            // message includes the field name.
            PCheck.IsTrue(value == null
                || value is DateTime?,
                "DFDateTimeInput绑定的属性必须是DateTime?类型。prop:{0}", this.DFField.Name);
            this.Value = (DateTime?)value;
        }

        #region IDFFieldEditor Members

        void IDFFieldEditor.ApplyValueToUI(Object value)
        {
            this.ApplyValueToUI(value);
        }

        public object GetValueFromUI()
        {
            // Unlike DFDateInput, the value is passed through the field's conversion before it is
            // returned.
            return DFField.ValidAndConvert(this.Value);
        }

        #endregion
    }
}
