/*
 * Lists the current user's warning messages under a title and numbers them. Each message's content
 * is drawn by the renderer that MessageRenderFuncs returns for its content type. Viewing a message
 * marks it read.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Pages;
using Forks.Utils;
using Forks.Utils.IO;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Messages;

namespace FendaVan.Web.Pages
{
	/// <summary>
	/// 报警显示界面
	/// </summary>
	sealed class DisplayWarning : ServerPage
	{
		protected override void InitForm(HtmlForm form)
		{
			var vPanel = new VLayoutPanel();
			form.Controls.Add(vPanel);
			vPanel.Add(new PageTitle("报警信息"));

			var msgBox = MessageBox.Get(CurrentUser.ID);
			var textOption = new VLayoutOption(HorizontalAlign.Left);
			int i = 1;
			// Only Warning messages take a number. For example, [Info, unread Warning, read
			// Warning] shows a bold "1. category" and then a plain "2. category".
			foreach (var userMessage in msgBox)
			{
				var message = userMessage.Message;
				if (message.Type != MessageType.Warning)
				{
					continue;
				}
				vPanel.Add(new LiteralControl(Bold(!userMessage.Read, (i++) + ". " + userMessage.Message.Category)), textOption);
				// The message is marked read after its title is built, so the bold shows its read
				// state from before this visit.
				userMessage.MarkRead();
				vPanel.Add(MessageRenderFuncs.Get(message.ContentType)(message));
			}
		}

		static string Bold(bool bold, string html)
		{
			if (bold)
			{
				return "<b>" + html + "</b>";
			}
			else
			{
				return html;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!this.IsPostBack)
			{
				this.DataBind();
			}
		}

	}
}
