/*
 * Stores a CheckBox's state as a single boolean.
 */
using Forks.Utils;
using Forks.Utils.IO;

namespace FendaVan.WebControls2.StateAdatpers {
    sealed class CheckBoxAdapter : IControlInputStateAdatper {
        #region IControlInputStateAdatper 成员

        public void Save( ForksBinaryWriter writer, System.Web.UI.Control control ) {
            System.Web.UI.WebControls.CheckBox chk = (System.Web.UI.WebControls.CheckBox)control;
            writer.Write( chk.Checked );
        }

        public void Restore( ForksBinaryReader reader, System.Web.UI.Control control ) {
            System.Web.UI.WebControls.CheckBox chk = (System.Web.UI.WebControls.CheckBox)control;
            // If the read fails, Checked keeps its current value.
            try { chk.Checked = reader.ReadBoolean(); } catch { }
        }

        #endregion
    }
}
