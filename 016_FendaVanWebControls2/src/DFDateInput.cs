/*
 * Date editor that binds a nullable DateTime field of a data object to the DateInput control. When
 * read-only, it renders the formatted value as plain text instead of the input.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
namespace FendaVan.WebControls2
{
    public class DFDateInput : DateInput, IDFFieldEditor
    {
        protected IDFField mDFField;

        protected override Unit PreferWidth
        {
            get
            {
                // A read-only editor renders as text, so no preferred width is applied.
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

        public DFDateInput()
        {
        }

        public DFDateInput(IDFField field)
		{
			this.DFField = field;
		}




        #region IDFFieldEditor Member
        /// <summary>
        /// 设置和获取控件是否是只读的.
        /// </summary>
        public bool Readonly
        {
            // Read-only is the inverse of Enabled, so disabling the control makes it read-only.
            get { return !this.Enabled; }
            set { this.Enabled = !value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (this.Readonly)
            {
                // Text is written only for a valid, non-empty value, formatted by the field;
                // otherwise a non-breaking space is written.
                if (this.IsValid && !this.IsEmpty)
                    writer.Write(DFField.ValueToDisplayString(this.Value));
                else
                    writer.Write("&nbsp;");
            }
            else
                base.Render(writer);
        }

        private void SetValue(object val)
        {
            // The 'as' cast turns any value that is not a DateTime into null, which clears the
            // input.
            this.Value = val as DateTime?;
        }

        void IDFFieldEditor.ApplyValueToUI(Object val)
        {
            SetValue(val);
        }

        public Object GetValueFromUI()
        {
            return this.Value;
        }
        #endregion

        #region IDFEditable Member

        void IDFEditable.GetFromUI(object dfObject)
        {
            DFField.ValidateAndSet(dfObject, this.Value);
        }

        void IDFEditable.ApplyToUI(object dfObject)
        {
            SetValue(DFField.GetValue(dfObject));
        }

        void IDFEditable.ValidInput()
        {
            // The converted result is discarded; only the field's checks on the current value take
            // effect.
            DFField.ValidAndConvert(this.Value);
        }

        #endregion

        #region IDFFieldCore Member

        public IDFField DFField
        {
            get
            {
                // Using the editor before DFField is assigned fails this check.
                PCheck.IsNotNull(this.mDFField, "DFField没初始化");
                return this.mDFField;
            }
            set
            {
                this.mDFField = value;
            }
        }
        #endregion
    }
}
