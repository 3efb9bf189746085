/*
 * Text box whose LoadPostData copies the posted text and reports a change only when it differs
 * ordinally from the current Text.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2 {
	/// <summary>
	/// 在页面重新创建后、LoadViewState之前，WebControl的Text属性会变化，
	/// 不再等于最后指定的值。
	/// 
	/// 这是可能因为 为了保留现场，最后设置的值没有被保存到State中，重建
	/// 控件时使用上一次的值。
	/// </summary>
	public sealed class ReadonlyTextBox : TextBox {
		protected override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection) {
			string obj = postCollection[postDataKey];
			if (!this.Text.Equals(obj, System.StringComparison.Ordinal))
			{
				this.Text = obj;
				return true;
			}
			return false;

		}
	}
}
