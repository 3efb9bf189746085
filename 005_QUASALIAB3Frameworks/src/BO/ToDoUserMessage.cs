/*
 * Specialises the common user message for to-do items by overriding CreateLink, the hook that
 * CreateDisplayControl calls when the message has a target edit URL.
 */
using QUASALIA.B3Frameworks.Utils;
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BO
{
    /// <summary>
    /// 待办消息
    /// </summary>
    [Serializable]
    [DmoTypeID(128, 4)]
    [LogicName("待办消息")]
    [DFClass]
    [BOClass(Exclude = true)]
    public class ToDoUserMessage : CommonUserMessage
    {
        protected override Control CreateLink(String editUrl)
        {
            string txt = "打开";
            TSButton button = new TSButton()
            {
                Text = txt,
            };
            button.UseSubmitBehavior = false;
            button.OnClientClick = string.Format("preventEventDefault(event);OpenUrlInTopTab(UIDUrl('{0}'));", editUrl);
            // At pre-render a startup script keyed "redirect" is registered, which sends the page
            // to editUrl after one second; the click handler separately opens the URL in a top
            // tab.
            button.PreRender += delegate
            {
                string js = "setTimeout(function(){location.href='{0}';},1000);".Replace("{0}", editUrl);
                button.Page.ClientScript.RegisterStartupScript(base.GetType(), "redirect", js, true);
            };
            return button;
        }
    }
}
