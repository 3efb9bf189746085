using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.DFGrids;

namespace FendaVan.WebControls2.Mobile {
    using System;

    [Serializable]
    public class MobileDFHeaderAdapter : IColumnAdapter {
        public string Name { get; private set; }

        public MobileDFHeaderAdapter(string name) {
            Name = name;
        }

        public string HeadText { get; set; }

        #region IColumnAdapter Members

        /// <summary>
        /// A non-empty HeadText replaces the field's prompt.
        /// </summary>
        public ICell CreateCell(GridContext context) {
            IDFField field = context.DFInfo.Fields[Name];
            string prompt = field.Prompt;
            if (!string.IsNullOrEmpty(HeadText)) {
                prompt = HeadText;
            }

            TextCell result = new TextCell(prompt, "th") {Align = "Left"};
            return result;
        }

        #endregion
    }
}
