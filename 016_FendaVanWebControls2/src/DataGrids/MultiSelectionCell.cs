/*
 * Centered cell holding one checkbox whose initial state depends on the selection type. None
 * leaves it unchecked, Select checks it, Disabled disables it, and any other value goes to
 * PCheck.UnknownEnumValue. Selected reads and writes that checkbox as Controls[0].
 */
namespace FendaVan.WebControls2.DataGrids
{
	using System;
	using System.Web.UI.HtmlControls;
	using Forks.Utils;

	[Serializable]
	internal sealed class MultiSelectionCell : HtmlTableCell
	{
		public MultiSelectionCell(DFGridSelectionType selectionType)
		{
			Align = "center";
			HtmlInputCheckBox checkBox = new HtmlInputCheckBox();
			// 无此属性，双击checkbox导致进入查看明细
			checkBox.Attributes["onclick"]  = "event.cancelBubble=true";
			switch (selectionType)
			{
				case DFGridSelectionType.None:
					break;
				case DFGridSelectionType.Select:
					checkBox.Checked = true;
					break;
				case DFGridSelectionType.Disabled:
					checkBox.Disabled = true;
					break;
				default:
					PCheck.UnknownEnumValue(selectionType);break;
			}
			Controls.Add(checkBox);
		}
		public bool Selected
		{
			get { return ((HtmlInputCheckBox)Controls[0]).Checked;}
			set { ((HtmlInputCheckBox)Controls[0]).Checked = value;}
		}
	}
}
