/*
 * Stores the Value of an IValuedInput control through the writer's object overload and reads it
 * back with Read.
 */
using System.Web.UI;

using Forks.Utils.IO;
using Forks.Utils;

namespace FendaVan.WebControls2.StateAdatpers {
    sealed class ValuedControlStateAdapter:IControlInputStateAdatper {

        #region IControlInputStateAdatper 成员

        public void Save( ForksBinaryWriter writer, Control control ) {
            IValuedInput val = control as IValuedInput;
            // A control that is not an IValuedInput is rejected before anything is written.
            PCheck.IsNotNull( val );
            writer.Write( val.Value );
        }

        public void Restore( ForksBinaryReader reader, Control control ) {
            IValuedInput val = control as IValuedInput;
            PCheck.IsNotNull( val );
            try {
                // If the read fails, the value is left unchanged.
                val.Value = reader.Read();
            } catch { }
        }

        #endregion
    }
}
