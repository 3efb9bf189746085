/*
 * Lays out one labeled editor per extension field of T in a three-column table, filling each row
 * left to right before moving down. Each editor is also registered with the given DFContainer
 * under its field name, so the container handles its values while this panel only positions it.
 */
using System;
using System.Linq;
using FendaVan.WebControls2;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    public class DFExtPropertyEditor<T>: TableLayoutPanel
        where T :class
    {
        private static readonly IDFInfo mDFInfo = DFInfo.Get(typeof(T));

        public DFExtPropertyEditor(DFContainer container) : 
            base(Cols, GetRows())
        {
            int left = 0;
            int top = 0;

            foreach (var dffield in mDFInfo.GetExtFields())
            {
                // left is read before left += 1 runs, so each editor takes the single cell [left,
                // left + 1) of the current row.
                Add(left, left += 1, top, top + 1, CreateControl(container, dffield));

                if (left == Cols)
                {
                    top++;
                    left = 0;
                }
            }
        }

        private static Control CreateControl(DFContainer container, IDFField dffield)
        {
            Control editor = DFEditControlUtil.Create(dffield);
            // The created control must implement IDFFieldEditor, otherwise the cast throws.
            IDFFieldEditor control = (IDFFieldEditor)editor;
            container.Add(control, dffield.Name);
            return new LabeledControl<Control>(dffield.Prompt, editor);
        }

        #region 排版

        private static int Cols
        {
            get { return 3; }
        }

        private static int GetRows()
        {
            // Ceiling division: 7 fields give (7 + 2) / 3 = 3 rows, and zero fields give zero
            // rows.
            return (mDFInfo.GetExtFields().Count() + Cols - 1) / Cols;
        }

        #endregion

  

    }
}
