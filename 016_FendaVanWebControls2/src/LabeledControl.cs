using System.Web.UI;

namespace FendaVan.WebControls2 {

    /// <summary>A control with its prompt to the left of it.</summary>
    public class LabeledControl<T> : HLayoutPanel where T : Control {
        public LabeledControl(string prompt, T control) {
            Add(new SimpleLabel(prompt));
            Add(control);
        }
    }
}
