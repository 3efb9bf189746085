/*
 * Binds a NamedValueInput to an IDFField: ApplyToUI reads the field's value from a data object
 * into the control, GetFromUI writes the control's value back through ValidateAndSet, and
 * ValidInput and GetValueFromUI run the field's ValidAndConvert on the current value. The field
 * must be set, by constructor or property, before any of these, since the DFField getter checks it
 * with PCheck.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;

namespace FendaVan.WebControls2 {
	/// <summary>
	/// 绑定到IDFField的NamedValueInput，作为UI与DataObject之间
	/// 数据交互的数据输入控件。
	/// </summary>
	/// <typeparam name="TID"></typeparam>
	public class DFNamedValueInput<TID> : NamedValueInput<TID>, IDFFieldEditor
	{
		private IDFField mDFField;

		/// <summary>
		/// 作为WebControl需要默认构造函数
		/// </summary>
		public DFNamedValueInput() {
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="argument">指定 InputArgument属性</param>
		public DFNamedValueInput(string argument) : this(null, argument) {
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="dfField">指定dfField属性</param>
		public DFNamedValueInput(IDFField dfField) : this(dfField, null) {
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="dfField">指定dfField属性</param>
		/// <param name="argument">指定 InputArgument属性</param>
		public DFNamedValueInput(IDFField dfField, string argument) {
			// Null arguments leave the property untouched, so the parameterless and
			// single-argument constructors keep the control's defaults.
			if (dfField != null)
				this.DFField = dfField;
			if (argument != null)
				this.InputArgument = argument;
		}

		/// <summary>
		/// IDFField对象
		/// </summary>
		public IDFField DFField {
			get {
				PCheck.IsNotNull(mDFField, "DFField属性没有初始化");
				return mDFField;
			}
			// Assigning the field also applies its Width and EnableInputArgument extended
			// properties when GetExtProp finds them; absent ones leave the current settings.
			set {
				mDFField = value;
				string width;
				if (AggregateControl.GetExtProp(mDFField, "Width", out width))
					Width = Unit.Parse(width);

				bool enableArgument;
				if (AggregateControl.GetExtProp(mDFField, "EnableInputArgument", out enableArgument))
					EnableInputArgument = enableArgument;
			}
		}

		/// <summary>
		/// 将IDFObject对象绑定到UI上。
		/// </summary>
		/// <param name="dfObject">IDFObject对象</param>
		public void ApplyToUI(object dfObject) {
			ApplyValueToUI(DFField.GetValue(dfObject));
		}

		/// <summary>
		/// 将UI数值赋给IDFObject对象
		/// </summary>
		/// <param name="dfObject">IDFObject对象</param>
		public void GetFromUI(object dfObject) {
			// A read-only editor never writes back, so the data object keeps its value.
			if (((IDFFieldEditor)this).Readonly)
				return;

			DFField.ValidateAndSet(dfObject, Value);
		}

		public void ValidInput() {
			DFField.ValidAndConvert(Value);
		}

		private void ApplyValueToUI(object value) {
			this.Value = (NamedValue<TID>?)value;
		}

		void IDFFieldEditor.ApplyValueToUI(object value) {
			ApplyValueToUI(value);
		}

		public object GetValueFromUI() {
			return DFField.ValidAndConvert(Value);
		}
	}
}
