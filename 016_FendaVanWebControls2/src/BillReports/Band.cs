/*
 * Base for report bands: it adds a Left/Top position and static helpers that turn TextAlignMode
 * into CSS text, an HTML attribute value, or a WebControls HorizontalAlign.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using Forks.Drawing;
using Forks.Utils;

namespace FendaVan.WebControls2.BillReports {
	public abstract class Band : Widget {
		/// <summary>
		/// Appends a declaration such as "text-align:center;" and returns true; Auto appends
		/// nothing and returns false.
		/// </summary>
		protected static bool BuildAlign(StringBuilder sb, TextAlignMode align) {
			if(align != TextAlignMode.Auto) {
				sb.Append("text-align:");
				switch(align) {
					case TextAlignMode.Left:
						sb.Append("left;");
						break;
					case TextAlignMode.Right:
						sb.Append("right;");
						break;
					case TextAlignMode.Center:
						sb.Append("center;");
						break;
					default:
						PCheck.UnknownEnumValue(align);
						break;
				}
				
				return true;
			}
			else return false;
		}
		
		/// <summary>
		/// Auto maps to an empty string; unknown values go to PCheck.UnknownEnumValue and then
		/// throw.
		/// </summary>
		internal static string AlignToHtml(TextAlignMode align) {
			switch(align) {
				case TextAlignMode.Auto:
					return String.Empty;
				case TextAlignMode.Left:
					return "left";
				case TextAlignMode.Right:
					return "right";
				case TextAlignMode.Center:
					return "center";
				default:
					PCheck.UnknownEnumValue(align);
					throw new ApplicationException("Internal error: ed00f45d-cbcd-49b2-a0b5-e2055734b970");
			}
		}
		
		/// <summary>
		/// Auto maps to HorizontalAlign.NotSet.
		/// </summary>
		protected static HorizontalAlign ToHtmlAlign(TextAlignMode align) {
			switch(align) {
				case TextAlignMode.Auto:
					return HorizontalAlign.NotSet;
				case TextAlignMode.Left:
					return HorizontalAlign.Left;
				case TextAlignMode.Right:
					return HorizontalAlign.Right;
				case TextAlignMode.Center:
					return HorizontalAlign.Center;
				default:
					PCheck.UnknownEnumValue(align);
					throw new ApplicationException("Internal error: 4bdc53a9-7132-4090-b0d7-9435d00520f7");
			}
		}
		
		private Unit mLeft;
		internal Unit Left {
			get { return mLeft; }
			set { mLeft=value; }
		}
		
		private Unit mTop;
		internal Unit Top {
			get { return mTop; }
			set { mTop=value; }
		}
		
		protected Band() { }
	}

}
