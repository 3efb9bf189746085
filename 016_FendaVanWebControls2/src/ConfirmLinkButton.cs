/*
 * A LinkButton that can ask for confirmation first: when enabled with a non-empty PromptString,
 * its client click returns the result of confirm(PromptString), so cancelling the dialog stops the
 * click, and each script is prefixed to stop event bubbling.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// 点击前弹出确认提示的LinkButton
    /// </summary>
    public class ConfirmLinkButton : LinkButton
    {
        [DefaultValue("")]
        public string PromptString
        {
            get
            {
                // Kept in view state so it survives postbacks; null reads as an empty string.
                if (this.ViewState["PromptString"] == null)
                    return string.Empty;
                else
                    return (string)this.ViewState["PromptString"];
            }
            set
            {
                this.ViewState["PromptString"] = value;
            }
        }

        public override string OnClientClick
        {
            get
            {
                string script = base.OnClientClick;
                // A prompt replaces any script set through the base property.
                if (this.Enabled && PromptString.Length != 0)
                    script = "return confirm('" + PromptString + "');";
                script = "event.cancelBubble=true;" + script;
                return script;
            }
        }
    }
}
