/*
 * Pairs a cell's display text with its underlying value. Both are settable, so the shown string
 * and the raw data travel together.
 */
namespace FendaVan.WebControls2.DFGrids
{
    internal sealed class DataCell
    {
        private string text;
        private object value;

        public DataCell(string text, object value)
        {
            this.Text = text;
            this.Value = value;
        }

        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public object Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
