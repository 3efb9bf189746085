/*
 * A single tab header rendered as a postback link; on a click it compares its position among its
 * siblings with the strip's selection and reports any change.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.Tabs
{
  public sealed class TabStripItem : Control, IPostBackEventHandler
  {
    private readonly string mTabName;

    public TabStripItem(string tabName)
    {
      this.mTabName = tabName;
    }
    
    public bool Selected
    {
      get {
        object value = ViewState["TabItem_Selected"];
        return value == null ? false : (bool)value;
      }
      set {
        ViewState["TabItem_Selected"] = value;
      }
    }

    public void RaisePostBackEvent(string eventArgument)
    {
      // The item's index among the strip's children is its tab position, matching the page at the
      // same index.
      int curIndex = Parent.Controls.IndexOf(this);
      if (Owner.SelectedIndex != curIndex)
      {
        Owner.RaiseSelectedIndexChange(Owner.SelectedIndex,curIndex);
      }
    }

    /// <summary>
    /// Assumes the parent is a TabStrip; any other parent fails the cast.
    /// </summary>
    private TabStrip Owner { get { return (TabStrip)Parent; } }

    protected override void Render(HtmlTextWriter writer)
    {
      if (Selected) writer.AddAttribute(HtmlTextWriterAttribute.Class, "selected");
      writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:" + Page.ClientScript.GetPostBackEventReference(this, String.Empty));
      writer.RenderBeginTag(HtmlTextWriterTag.A);
      writer.WriteEncodedText(mTabName);
      writer.RenderEndTag();
    }
  }
}
