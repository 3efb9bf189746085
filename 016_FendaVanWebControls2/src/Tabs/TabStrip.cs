/*
 * Renders tab headers as a list of links inside a div, stores the selected position in view state
 * and relays header clicks to its owner through an internal event. A TabStripItem raises that
 * event when the clicked header differs from the current selection.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.Tabs
{
  public sealed class TabStrip : Control, INamingContainer
  {
    public TabStripItem Add(TabStripItem item)
    {
      this.Controls.Add(item);
      return item;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      Util.RegisterCss(this.Page, "tabstrip.css");
    }

    protected override void OnPreRender(EventArgs e)
    {
      // Marks only the header at SelectedIndex as selected, just before rendering.
      for (int i = 0; i < Controls.Count; i++)
      {
        ((TabStripItem)Controls[i]).Selected = i == SelectedIndex;
      }
    }

    protected override void Render(HtmlTextWriter writer)
    {
      writer.AddAttribute(HtmlTextWriterAttribute.Class, "tabstrip");
      writer.AddAttribute(HtmlTextWriterAttribute.Align, "left");
      writer.RenderBeginTag(HtmlTextWriterTag.Div);
      writer.RenderBeginTag(HtmlTextWriterTag.Ul);

      foreach (TabStripItem item in this.Controls)
      {
        writer.RenderBeginTag(HtmlTextWriterTag.Li);
        item.RenderControl(writer);
        writer.RenderEndTag();
      }      
      
      writer.RenderEndTag();
      writer.RenderEndTag();
    }

    public int SelectedIndex
    {
      get {
        object value = ViewState["TabStrip_SelectedIndex"];
        // Defaults to 0 when never set, so the first tab starts selected.
        return value == null ? 0 : (int)value;
      }
      set
      {
        ViewState["TabStrip_SelectedIndex"] = value;
      }
    }

    /// <summary>
    /// Throws when SelectedIndex lies outside the headers that were added.
    /// </summary>
    public TabStripItem SelectedItem { get { return (TabStripItem)Controls[SelectedIndex]; } }

    internal event EventHandler<TabSelectIndexChangeEventArgs> SelectedIndexChange;
    internal void RaiseSelectedIndexChange(int oldIndex, int newIndex)
    {
      if (SelectedIndexChange != null) SelectedIndexChange(this, new TabSelectIndexChangeEventArgs(oldIndex, newIndex));
    }
  }
}
