/*
 * A checkbox used as a query-by-example input. An optional expected width aligns its text through
 * JustifyAlign, and a value of -1 means the text is used as given. The IDFField constructors take
 * the field's Prompt as the text. It counts as empty while unchecked, and CreateDefaultLink wraps
 * it in a CheckBoxLink.
 */
using System.Web.UI.WebControls;
using Forks.EnterpriseServices;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebControls2.QBELinks;

namespace FendaVan.WebControls2
{
    public class QBECheckBox : CheckBox, IQBEInput
    {
        public QBECheckBox(string text)
            : this(text, -1)
        { ;}
        public QBECheckBox(string text, int expectedWidth)
        {
            if (expectedWidth != -1)
                Text = text.JustifyAlign(expectedWidth);
            else
                Text = text;
        }

        public QBECheckBox(IDFField dfField)
            : this(dfField, -1)
        { ;}

        /// <summary>
        /// Reads dfField.Prompt before the chained constructor runs, so a null field throws
        /// NullReferenceException.
        /// </summary>
        public QBECheckBox(IDFField dfField, int expectedWidth)
            : this(dfField.Prompt, expectedWidth)
        { ;}

        public bool IsEmpty
        {
            get
            {
                return (!Checked);
            }
        }

        public IQBELink CreateDefaultLink()
        {
            return new CheckBoxLink(this);
        }
    }
}
