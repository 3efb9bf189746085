/*
 * Text box exposed through IValuedControl, with Value mapped onto Text.
 */
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.ChoiceBoxes
{
    internal sealed class TextBoxValuedControl : TextBox, IValuedControl {
        #region IValuedControl 成员

        public string Value {
            get { return this.Text; }
            set { this.Text = value; }
        }

		/// <summary>
		/// Returns true only when the posted text differs ordinally from the current text, so a
		/// change is reported just for real edits; a missing post key counts as a change.
		/// </summary>
		protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection) {
			string obj = postCollection[postDataKey];
			if (!this.Text.Equals(obj, System.StringComparison.Ordinal))
			{
				this.Text = obj;
				return true;
			}
			return false;

		}

        #endregion
    }
}
