/*
 * Holds four state adapters. The RadioButtonList and CheckBoxList adapters write one (value,
 * selected) pair per item and, on restore, match items by value. The ChoiceBox adapter writes
 * Value and then DisplayValue. The composite adapter writes its children's states back to back in
 * child order, with no count or markers, so restore needs the same children in the same order.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.Utils.IO;

namespace FendaVan.WebControls2.StateAdatpers {
    sealed class RadioButtonListAdapter:IControlInputStateAdatper {
        #region IControlInputStateAdatper 成员

        public void Save( ForksBinaryWriter writer, Control control ) {
            RadioButtonList lsb = (RadioButtonList)control;
            // The list is bracketed by begin and end markers, with NextElement before each item.
            // Restore reads these through ReadListBegin, HasMoreElement and ReadListEnd.
            writer.WriteListBegin();
            foreach( ListItem item in lsb.Items ) {
                writer.NextElement();
                WriteItem( writer, item );
            }
            writer.WriteListEnd();
        }

        static void WriteItem( ForksBinaryWriter writer, ListItem item ) {
            writer.Write( item.Value );
            // Every item is written, selected or not.
            writer.Write( item.Selected );
        }

        public void Restore( ForksBinaryReader reader, Control control ) {
            RadioButtonList lsb = (RadioButtonList)control;
            try {
                reader.ReadListBegin();
                while( reader.HasMoreElement() ) {
                    string key = reader.ReadString();
                    // Both fields are read before the lookup, so the stream stays in step even
                    // when no item matches.
                    bool chk = reader.ReadBoolean();

                    // Unknown values are ignored, and items missing from the stream keep their
                    // selection. Saved A:true, B:false over current items B and C deselects B and
                    // leaves C as it is.
                    ListItem item = FindItem( lsb.Items, key );
                    if( item != null )
                        item.Selected = chk;
                }
                reader.ReadListEnd();
            } catch {
            }
        }

        /// <summary>
        /// Returns the first item whose value equals val in an ordinal string comparison, or null
        /// if none does.
        /// </summary>
        static ListItem FindItem( ListItemCollection items, string val ) {
            foreach( ListItem item in items ) {
                if( val == item.Value )
                    return item;
            }
            return null;
        }

        #endregion
    }

    sealed class ChoiceBoxStateAdapter:IControlInputStateAdatper {

        #region IControlInputStateAdatper 成员

        public void Save( ForksBinaryWriter writer, Control control ) {
            ChoiceBox cb = (ChoiceBox)control;
            // Value is written first and DisplayValue second; Restore reads them in the same
            // order.
            writer.Write( cb.Value );
            writer.Write( cb.DisplayValue );
        }

        public void Restore( ForksBinaryReader reader, Control control ) {
            ChoiceBox cb = (ChoiceBox)control;
            try {
                // If the second read fails, Value has already been replaced.
                cb.Value = reader.ReadString();
                cb.DisplayValue = reader.ReadString();
            } catch { }
        }

        #endregion
    }

    sealed class CompoisiteControlStateAdapter : IControlInputStateAdatper {

        #region IControlInputStateAdatper 成员

        /// <summary>
        /// No framing is written. A Panel holding a TextBox and then a CheckBox writes a string
        /// followed by a boolean, and children without an adapter write nothing.
        /// </summary>
        public void Save( ForksBinaryWriter writer, Control control ) {
            IControlInputStateAdatper adpInner;
            foreach( Control con in control.Controls ) {
                adpInner = InputStateFormatter.GetAdapter( con );
                if( adpInner != null )
                    adpInner.Save( writer, con );
            }
        }

        public void Restore( ForksBinaryReader reader, Control control ) {
            IControlInputStateAdatper adpInner;
            foreach( Control con in control.Controls ) {
                // No catch here: errors come from the child adapters, most of which catch their
                // own.
                adpInner = InputStateFormatter.GetAdapter( con );
                if( adpInner != null )
                    adpInner.Restore( reader, con );
            }
        }

        #endregion
    }

    /// <summary>
    /// Uses the same stream format as the RadioButtonList adapter, but more than one item may be
    /// restored as selected.
    /// </summary>
    sealed class CheckBoxListAdapter:IControlInputStateAdatper {
        #region IControlInputStateAdatper 成员

        public void Save( ForksBinaryWriter writer, Control control ) {
            CheckBoxList lsb = (CheckBoxList)control;
            writer.WriteListBegin();
            foreach( ListItem item in lsb.Items ) {
                writer.NextElement();
                WriteItem( writer, item );
            }
            writer.WriteListEnd();
        }

        static void WriteItem( ForksBinaryWriter writer, ListItem item ) {
            writer.Write( item.Value );
            writer.Write( item.Selected );
        }

        public void Restore( ForksBinaryReader reader, Control control ) {
            CheckBoxList lsb = (CheckBoxList)control;
            try {
                reader.ReadListBegin();
                while( reader.HasMoreElement() ) {
                    string key = reader.ReadString();
                    bool chk = reader.ReadBoolean();

                    ListItem item = FindItem( lsb.Items, key );
                    if( item != null )
                        item.Selected = chk;
                }
                reader.ReadListEnd();
            } catch {
            }
        }

        static ListItem FindItem( ListItemCollection items, string val ) {
            foreach( ListItem item in items ) {
                if( val == item.Value )
                    return item;
            }
            return null;
        }

        #endregion
    }
}
