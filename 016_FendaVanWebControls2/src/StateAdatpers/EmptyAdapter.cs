/*
 * Writes and reads nothing, so a control handled by it adds no bytes and its siblings' data stays
 * aligned.
 */
using System.Web.UI;
using Forks.Utils.IO;

namespace FendaVan.WebControls2.StateAdatpers {
    sealed class EmptyAdapter:IControlInputStateAdatper {

        #region IControlInputStateAdatper 成员

        public void Save( ForksBinaryWriter writer, Control control ) {
        }

        public void Restore( ForksBinaryReader reader, Control control ) {
        }

        #endregion
    }
}
