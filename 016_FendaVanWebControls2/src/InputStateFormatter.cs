/*
 * Turns the input state of a control, and of the controls inside it, into a byte array and back.
 * Serialize picks an adapter through GetAdapter, writes the "sf1" header and lets the adapter
 * write the state; Deserialize checks the header and lets the adapter read in the same order.
 * GetAdapter looks first in a static table of registered adapters keyed by exact type, then runs a
 * fixed chain of type tests. Composite adapters call GetAdapter again for each child, so saving
 * and restoring walk the control tree the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

using Forks.Utils;
using Forks.Utils.IO;
using FendaVan.WebControls2.StateAdapters;
using FendaVan.WebControls2.StateAdatpers;

namespace FendaVan.WebControls2 {
    public static class InputStateFormatter {
        /// <summary>
        /// Keyed by exact runtime type: GetAdapter looks up control.GetType(), so a subclass of a
        /// registered type does not match its entry and falls through to the built-in chain.
        /// </summary>
        static IDictionary<Type, IControlInputStateAdatper> mCustomAdapters
            = new Dictionary<Type, IControlInputStateAdatper>();

        /// <summary>
        /// Save and Restore of this adapter do nothing, so a control type registered with it adds
        /// no bytes and consumes none.
        /// </summary>
        public static readonly IControlInputStateAdatper EmptyAdapter = new EmptyAdapter();

        public static byte[] Serialize( Control pnl ) {
            IControlInputStateAdatper adp = GetAdapter( pnl );
            // GetAdapter returns null for unsupported types, and this check runs before any byte
            // is written.
            PCheck.IsNotNull( adp, "[InputStateFormatter] 不支持{0}",pnl.GetType().FullName );
            
            using( MemoryStream ms = new MemoryStream() ) {
                ForksBinaryWriter writer = new ForksBinaryWriter( ms );
                // The header goes first so Deserialize can reject a buffer that was not produced
                // here.
                writer.Write( "sf1" );
                adp.Save( writer, pnl );
                // The bytes are copied out before the using block disposes the stream.
                return ms.ToArray();
            }
        }

        public static void Deserialize( Control pnl, byte[] buf ) {
            IControlInputStateAdatper adp = GetAdapter( pnl );
            PCheck.IsNotNull( adp, "[InputStateFormatter] 不支持{0}", pnl.GetType().FullName );

            using( MemoryStream ms = new MemoryStream( buf ) ) {
                ForksBinaryReader reader = new ForksBinaryReader( ms );
                // A buffer with a different first string fails here, before the adapter has
                // changed any control.
                if( "sf1" != reader.ReadString() )
                    throw new ForksLibException( "[InputStateFormatter] 数据格式错误" );
                adp.Restore( reader, pnl );
            }
        }

        public static void RegisterAdapter( Type control, IControlInputStateAdatper adapter ) {
            // Dictionary.Add throws on a type that is already registered, so each type can have
            // one custom adapter.
            mCustomAdapters.Add( control, adapter );
            ResetUtil.Add( Reset );
        }

        static void Reset() {
            mCustomAdapters.Clear();
        }

        public static IControlInputStateAdatper GetAdapter( Control control ) {
            IControlInputStateAdatper adp;
            // The order of the tests decides ties: a ChoiceBox that is also an IValuedInput gets
            // ChoiceBoxStateAdapter, because ChoiceBox is tested first. LayoutPanel, Panel and
            // PlaceHolder all share the composite adapter.
            if( mCustomAdapters.TryGetValue( control.GetType(), out adp ) )
                return adp;
            else if( control is ChoiceBox ) {
                return Object< ChoiceBoxStateAdapter>.Instance;
            } else if( control is IValuedInput ) {
                return Object<ValuedControlStateAdapter>.Instance;
            } else if( control is LayoutPanel )
                return Object<CompoisiteControlStateAdapter>.Instance;
            else if( control is global::System.Web.UI.WebControls.Panel )
                return Object<CompoisiteControlStateAdapter>.Instance;
            else if( control is global::System.Web.UI.WebControls.PlaceHolder )
                return Object<CompoisiteControlStateAdapter>.Instance;
            else if( control is TextBox )
                return Object<TextBoxAdapter>.Instance;
            else if( control is CheckBox )
                return Object<CheckBoxAdapter>.Instance;
            else if( control is CheckBoxList )
                return Object<StateAdatpers.CheckBoxListAdapter>.Instance;
            else if( control is RadioButtonList )
                return Object<RadioButtonListAdapter>.Instance;
            else if( control.GetType().IsGenericType && 
                control.GetType().GetGenericTypeDefinition()==typeof(DFExtPropertyQueryPanel<>)) {
                // Each call builds a new adapter closed over the panel's type argument. For
                // example, DFExtPropertyQueryPanel<Order> gets
                // DFExtPropertyQueryPanelStateAdapter<Order>. Any type not matched above yields
                // null.
                return (IControlInputStateAdatper)Activator.CreateInstance(
                    typeof(DFExtPropertyQueryPanelStateAdapter<>).MakeGenericType(
                    control.GetType().GetGenericArguments()[0]) );
            } else
                return null;
        }
    }
}
