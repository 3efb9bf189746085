/*
 * Saves and restores the child inputs of a DFExtPropertyQueryPanel as a list of name and state
 * pairs. It reads the panel's mLinks directly and uses GetAdapter for each child's state.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.Utils;
using Forks.Utils.IO;

namespace FendaVan.WebControls2.StateAdapters {
    internal sealed class DFExtPropertyQueryPanelStateAdapter<T>:IControlInputStateAdatper where T:class {
        #region IControlInputStateAdatper 成员

        public void Save( ForksBinaryWriter writer, Control control ) {
            DFExtPropertyQueryPanel<T> panel = (DFExtPropertyQueryPanel<T>)control;
            writer.WriteListBegin();
            // Children with no adapter are skipped. The key is written before each state so
            // Restore can find the link by name.
            foreach( var pair in panel.mLinks ) {
                IControlInputStateAdatper adp = InputStateFormatter.GetAdapter( pair.Value.Control );
                if( adp != null ) {
                    writer.NextElement();
                    writer.Write( pair.Key );
                    adp.Save( writer, pair.Value.Control );
                }
            }
            writer.WriteListEnd();
        }

        public void Restore( ForksBinaryReader reader, Control control ) {
            DFExtPropertyQueryPanel<T> panel = (DFExtPropertyQueryPanel<T>)control;
            try {
                reader.ReadListBegin();
                while( reader.HasMoreElement() ) {
                    string key = reader.ReadString();
                    // A key missing from mLinks throws, and the catch below ends the restore.
                    // Children restored before that keep their new values.
                    var link = panel.mLinks[key];
                    InputStateFormatter.GetAdapter( link.Control ).Restore( reader, link.Control );
                }
                reader.ReadListEnd();
            } catch {
            }
        }

        #endregion
    }
}
