/*
 * Debug page for editing the design menu as XAML text. On first load the text box shows the
 * current menu, re-indented. Save parses and re-indents the edited text, then writes it to
 * DebugMenu.xml in the config folder. Restore deletes that file. Neither handler changes
 * UrlMapper.DesignMenu; both only alert that a restart is needed.
 */
using System;
using System.Text;
using Forks.EnterpriseServices.DFXaml2;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FendaVan.WebPluginFramework.License;
using System.Windows;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework;
using Forks.Utils.IO;
using FendaVan.WebControls2;

namespace FendaVan.Web.Pages
{
	class DebugMenuSetting : ServerPage
	{
		TextBox textBox;
		protected override void InitForm(HtmlForm form)
		{
			textBox = new TextBox();
			form.Controls.Add(textBox);
			textBox.Width = Unit.Pixel(800);
			textBox.Height = Unit.Pixel(600);
			textBox.TextMode = TextBoxMode.MultiLine;
			textBox.Text = DFXamlUtil.WriteXaml(UrlMapper.DesignMenu);

			HLayoutPanel buttonPanel = new HLayoutPanel();
			form.Controls.Add(buttonPanel);
			TSButton saveButton = new TSButton("保存");
			buttonPanel.Add(saveButton);
			TSButton defaultButton = new TSButton("恢复缺省");
			buttonPanel.Add(defaultButton);

			saveButton.Click += (sender, e) =>
				{
					// FormatXaml runs before the write, so text that is not well-formed XML throws
					// from LoadXml and no file is written.
					var xaml = FormatXaml(textBox.Text);
					var menuConfigFile = Path.Combine(Wpf.Settings.ConfigFolder, "DebugMenu.xml");
					FS.WriteAllText(menuConfigFile, xaml, Encoding.UTF8, false);
					AspUtil.Alert(this, "保存成功,请重新启动刷新菜单");
				};
			defaultButton.Click += (sender, e) =>
				{
					var menuConfigFile = Path.Combine(Wpf.Settings.ConfigFolder, "DebugMenu.xml");
					if (FS.FileExists(menuConfigFile))
					{
						FS.DeleteFile(menuConfigFile);
						AspUtil.Alert(this, "恢复成功,请重新启动刷新菜单");
					}
					else
					{
						// When no override file exists, restoring is reported by throwing rather
						// than by an alert.
						throw new Exception("菜单已是初始状态");
					}
				};
		}

		static string FormatXaml(string content)
		{
			XmlDocument doc = new XmlDocument();
			// With a null resolver, LoadXml does not fetch external DTDs or entities that the text
			// refers to.
			doc.XmlResolver = null;
			doc.LoadXml(content);

			StringBuilder sb = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings()
			{
				Indent = true,
				OmitXmlDeclaration = true
			};
			// OmitXmlDeclaration makes the output start at the root element, with no <?xml ?>
			// line.
			XmlWriter writer = XmlWriter.Create(sb, settings);
			doc.Save(writer);
			return sb.ToString();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!IsPostBack)
			{
				// This is skipped on postbacks, so the user's edits in the text box reach the
				// click handlers intact.
				textBox.Text = FormatXaml(UrlMapper.DesignMenu.ToXaml());
			}
		}
	}
}
