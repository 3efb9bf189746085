/*
 * Renders a field's prompt as a span: an optional title taken from ToolTip, a red asterisk when
 * NotEmptyPrompt is set or a non-breaking space otherwise, then the prompt text and a trailing
 * colon. The prompt is read from DFField, so the field must be assigned before rendering.
 */
using System.Web.UI;
using Forks.Utils;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2
{
    public class DFLabel : DFControl, ILabelControl
    {
        public DFLabel()
        {
            EnableViewState = false;
        }

        public DFLabel(IDFField dfField)
            : this()
        {
            DFField = dfField;
        }

        public DFLabel(IDFField dfField, int expectedWidth)
            : this(dfField)
        {
            ExpectedWidth = expectedWidth;
        }

        /// <summary>
        /// 当 NotEmptyPrompt 为 true 时, 在 prompt 前面加一 '*' 号，指明该字段为必填字段，不能为空
        /// </summary>
        public bool NotEmptyPrompt { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<span");
            if (!string.IsNullOrEmpty(ToolTip))
                writer.WriteAttribute("title", ToolTip);
            
            writer.Write(">");
            if (NotEmptyPrompt)
            {
                writer.Write("<span style=\"color:red\">*</span>");
            }
            else {
                writer.Write("&nbsp;");
            }

            // -1 means no width was given and the prompt is written as is; any other value passes
            // it through JustifyAlign with that width.
            if (ExpectedWidth == -1)
                writer.Write(Text);
            else
                writer.Write(Text.JustifyAlign(ExpectedWidth));
            writer.Write(":");
            writer.Write("</span>");
        }

        public string Text
        {
            get { return DFField.Prompt; }
        }

        /// <summary>
        /// -1 is the 'not set' value tested in Render; only the three-argument constructor or the
        /// setter replaces it.
        /// </summary>
        private int mExpectedWidth = -1;
        public int ExpectedWidth
        {
            get { return mExpectedWidth; }
            set { mExpectedWidth = value; }
        }

        public string ToolTip { get; set; }
    }
}
