/*
 * HTTP handler that records a selection: it needs the k (kind) and i (item) request values, strips
 * one trailing '|' from the item, and calls Hit on that kind's SmartOrder.
 */
using System;
using System.Web;
using Forks.Utils.Collections;
using FendaVan.WebControls2.ChoiceBoxes;
using Forks.Utils;

namespace FendaVan.WebControls2 {
	/// <summary>
	/// 处理在选择下拉列表中的选项时的回调
	/// </summary>
	public class DropListOnSelectHandler : IHttpHandler {
		private Logger log = new Logger("DropListOnSelectHandler");

		#region IHttpHandler 成员

		public bool IsReusable {
			get { return true; }
		}

		public void ProcessRequest(HttpContext context) {
			string kind = context.Request["k"];
			string item = context.Request["i"];

			if (kind == null || item == null)
				throw new Exception("参数不正确 62885a80-626c-48fd-8f54-927d04a22aa3");

			item = FilterItem(item);
            
			log.Debug("hit " + kind + " " + item);
			ChoiceBoxSettings.Service.GetSmartOrder(kind).Hit(item);
		}

		#endregion

		internal static string FilterItem(string item)
		{
			// Only one trailing pipe is removed, e.g. "a|b|" becomes "a|b"; an empty string is
			// returned unchanged.
			if (item.Length!=0 && item[item.Length-1]=='|')
			{
				return item.Substring(0,item.Length-1);
			}
			return item;
		}
	}
}
