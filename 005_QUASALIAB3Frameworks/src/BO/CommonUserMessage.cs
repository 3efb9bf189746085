/*
 * Represents an in-app user message whose body is rendered into a web control and can link to the
 * record it concerns. CreateDisplayControl renders Text, then appends the control built by
 * CreateLink, but only when both target IDs are set and a global edit URL is found. Subclasses
 * change that link by overriding CreateLink. GetOverview supplies a short summary.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.Utils;
using System.Web.UI;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 普通消息
    /// </summary>
    [Serializable]
    [BOClass(Exclude = true)]
    [LogicName("普通消息")]
    [DFClass]
    [DmoTypeID(128, 3)]
    public class CommonUserMessage : IUserMessageStruct
    {
        /// <summary>
        /// 目标Dmo的TypeID
        /// </summary>
        public Nullable<Int16> TargetDmoTypeID { get; set; }

        /// <summary>
        /// 目标Dmo的ID
        /// </summary>
        public Nullable<Int64> TargetDmoID { get; set; }

        /// <summary>
        /// 概述
        /// </summary>
        public String Overview { get; set; }

        /// <summary>
        /// 消息正文
        /// </summary>
        public String Text { get; set; }

        /// <summary>
        /// 是否按HTML显示
        /// </summary>
        public Boolean ShowAsHtml { get; set; }

        /// <summary>
        /// 依赖于
        /// </summary>
        public String DependOn { get; set; }

        public String GetDependOn()
        {
            return DependOn;
        }

        /// <summary>
        /// Returns a PlaceHolder; with ShowAsHtml false the text goes through
        /// AspUtil.FormatPlainTextAsHtml before being added, otherwise it is inserted as raw
        /// markup.
        /// </summary>
        public virtual Control CreateDisplayControl()
        {
            PlaceHolder html = new PlaceHolder();
            if (ShowAsHtml)
            {
                html.Controls.Add(new LiteralControl(Text));
            }
            else
            {
                html.Controls.Add(new LiteralControl(AspUtil.FormatPlainTextAsHtml(Text)));
            }
            if (TargetDmoID != null && TargetDmoTypeID != null)
            {
                String editUrl = TypeUtil.GetGlobalEditUrl(TargetDmoTypeID.Value, TargetDmoID.Value);
                // When no edit URL is found the message is shown without a link.
                if (!String.IsNullOrEmpty(editUrl))
                {
                    Control btn = CreateLink(editUrl);
                    html.Controls.Add(btn);
                }
            }
            return html;
        }

        protected virtual Control CreateLink(string editUrl)
        {
            string txt = "打开";
            TSButton button = new TSButton()
            {
                Text = txt,
            };
            button.UseSubmitBehavior = false;
            // A click cancels the default event and opens the edit URL in a top-level tab instead
            // of posting back.
            button.OnClientClick = string.Format("preventEventDefault(event);OpenUrlInTopTab(UIDUrl('{0}'));", editUrl);
            button.PreRender += delegate
            {
                // Replace is used rather than String.Format because the braces of the JavaScript
                // function body would make Format throw; the startup script sends the page to the
                // edit URL after 1000 ms.
                string js = "setTimeout(function(){location.href='{0}';},1000);".Replace("{0}", editUrl);
                button.Page.ClientScript.RegisterStartupScript(base.GetType(), "redirect", js, true);
            };
            return button;
        }
        /// <summary>
        /// An explicit Overview wins; otherwise Text longer than 100 characters is cut to its first
        /// 97 plus "...", so 150 characters become 100, while exactly 100 is returned whole.
        /// </summary>
        public String GetOverview()
        {
            if (!String.IsNullOrEmpty(Overview))
                return Overview;
            int len = Text.Length;
            if (len > 100)
                return Text.Substring(0, 97) + "...";
            return Text;
        }
    }
}
