/*
 * Reads message recipient lists from MessageDestSetting.xml in the config folder, loaded through
 * DFXamlUtil into MessageDest entries that pair a Name with comma-separated DestNames.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.DFXaml2;
using System.IO;
using Forks.Utils.IO;

namespace FendaVan.WebPluginFramework.NewMessages {
	public class MessageDestSetting {
		private readonly List<MessageDest> mDests = new List<MessageDest>();

		public IList<MessageDest> MessageDests {
			get { return mDests; }
		}

		/// <summary>
		/// Reloads the file on each call and returns the DestNames of the first entry whose Name
		/// matches; "system,mUser1" gives [system, mUser1]. No match throws.
		/// </summary>
		public static string[] GetUserNames(string name) {
			var setting = GetSetting();
			foreach (MessageDest d in setting.MessageDests) {
				if (d.Name == name)
					return d.DestNames.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			}
			throw new ApplicationException("期望得到消息接收人但未得到，请检查设置文件是否配置正确！");
		}

		public static MessageDestSetting GetSetting() {
			// A missing file throws, with a sample of the expected XML layout in the message.
			var path = Path.Combine(Wpf.Settings.ConfigFolder, "MessageDestSetting.xml");
			if (FS.FileExists(path))
				return DFXamlUtil.Load(FS.OpenRead(path)) as MessageDestSetting;
			else
				throw new System.ApplicationException(
					"消息接收人设置文件解析失败！检查config目录下是否存在“MessageDestSetting.xml”文件，该文件格式如：\r\n<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<MessageDestSetting xmlns=\"clr-namespace:FendaVan.WebPluginFramework.NewMessages;assembly=Wpf.System\">\r\n\t<MessageDestSetting.MessageDests>\r\n\t\t<MessageDest Name=\"提示1\" DestNames=\"system,mUser1\" />\r\n\t\t<MessageDest Name=\"提示2\" DestNames=\"system,mUser2\" />\r\n\t</MessageDestSetting.MessageDests>\r\n</MessageDestSetting>");
		}
	}

	public class MessageDest {
		public string Name { get; set; }
		public string DestNames { get; set; }
	}
}
