using System;
using Forks.EnterpriseServices.DataForm;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using FendaVan.WebControls2.DataGrids;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// Initialize edit control event args
    /// </summary>
    /// <typeparam name="TDFControl"></typeparam>
    public class InitEditControlEventArgs<TDFControl> : EventArgs where TDFControl : Control, IDFFieldEditor, new()
    {
        private readonly TDFControl mControl;

        /// <summary>
        /// Constructor to initialize the control event
        /// </summary>
        /// <param name="control"></param>
        public InitEditControlEventArgs(TDFControl control)
        {
            mControl = control;
        }

        /// <summary>
        /// The control object
        /// </summary>
        public TDFControl Control
        {
            get
            {
                return mControl;
            }
        }
    }

    /// <summary>
    /// 指定编辑器类型
    /// </summary>
    /// <typeparam name="TDFControl"></typeparam>
    public class DFEditGridColumn<TDFControl> : DFEditGridColumn where TDFControl : Control, IDFFieldEditor, new()
    {
        /// <summary>
        /// Computed once per closed generic type, since it depends only on TDFControl.
        /// </summary>
        private static bool ControlIsChoiceBox = typeof(ChoiceBox).IsAssignableFrom(typeof(TDFControl));

        /// <summary>
        /// Constructor of DFEditGridColumn
        /// </summary>
        /// <param name="name"></param>
        public DFEditGridColumn(string name) : base(name) { }

        /// <summary>
        /// Determines the align type of the column
        /// <para>
        ///   if TDFControl is a choicebox, the align type is ""
        /// </para>
        /// </summary>
        /// <returns></returns>
        internal override string GetAlignByType()
        {
            if (ControlIsChoiceBox)
            {
                // ChoiceBox columns get no alignment from the field type.
                return "";
            }
            return base.GetAlignByType();
        }

        internal override IDFFieldEditor CreateEditControl()
        {
            // A fresh control is built for each row and bound to this column's field before
            // handlers customise it.
            TDFControl control = new TDFControl();
            control.DFField = DFField;
            // Handlers run after DFField is set, so they can rely on the field being present.
            OnInitEditControl(new InitEditControlEventArgs<TDFControl>(control));
            IDFFieldEditor editor = (IDFFieldEditor)control;
            return editor;
        }

        /// <summary>
        /// Called each time a row is created.
        /// </summary>
        public event EventHandler<InitEditControlEventArgs<TDFControl>> InitEditControl;

        private void OnInitEditControl(InitEditControlEventArgs<TDFControl> e)
        {
            if (InitEditControl != null)
                InitEditControl(this, e);
        }


        /// <summary>
        /// [NOTICE] This method could drop your perf
        /// </summary>
        /// <param name="rowID"></param>
        /// <returns></returns>
        public TDFControl GetControl(int rowID)
        {
            // This assumes the detail band is the owner's second child, the row is at position
            // rowID and the editor is the cell's first control. A different layout makes these
            // casts throw.
            DetailBandBase detailBand = (DetailBandBase)Owner.Controls[1];
            HtmlTableRow tr = (HtmlTableRow)detailBand.Controls[rowID];
            HtmlTableCell cell = tr.Cells[ColIndex];
            return (TDFControl)cell.Controls[0];
        }
    }
}
