/*
 * Stores a TextBox's Text as one string.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using Forks.Utils;
using Forks.Utils.IO;

namespace FendaVan.WebControls2.StateAdatpers {
    sealed class TextBoxAdapter : IControlInputStateAdatper {
        #region IControlInputStateAdatper 成员

        public void Save( ForksBinaryWriter writer, Control control ) {
            TextBox txtBox = (TextBox)control;
            writer.Write( txtBox.Text );
        }

        public void Restore( ForksBinaryReader reader, Control control ) {
            TextBox txtBox = (TextBox)control;
            try {
                 // If the read fails, Text keeps its current value.
                 txtBox.Text = reader.ReadString();
            } catch { }
        }

        #endregion
    }
}
