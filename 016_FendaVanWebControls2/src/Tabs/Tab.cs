/*
 * Combines a strip of tab headers with a holder of tab pages, where each added page becomes a
 * header and only the selected page stays visible.
 */
using System;
using System.Web.UI;

namespace FendaVan.WebControls2.Tabs
{
  public sealed class Tab : Control, INamingContainer
  {
    public readonly TabStrip TabStrip = new TabStrip();
    public readonly TabPageHolder TabPageHolder = new TabPageHolder();

    public Tab()
    {
      Controls.Add(this.TabStrip);
      Controls.Add(this.TabPageHolder);
    }

    /// <summary>
    /// Headers are made from the pages present when child controls are created, so pages must be
    /// added before that happens.
    /// </summary>
    protected override void CreateChildControls()
    {
      BuildTabStrip();
    }

    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);
      SetVisible();
    }

    public TabPage Add(TabPage tabPage)
    {
      this.TabPageHolder.EAdd(tabPage);
      return tabPage;
    }

    public int SelectedIndex
    {
      get { return TabStrip.SelectedIndex; }
      set { TabStrip.SelectedIndex = value; }
    }

    public event EventHandler<TabSelectIndexChangeEventArgs> SelectedIndexChange;

    private void BuildTabStrip()
    {
      foreach (TabPage tabPage in TabPageHolder.Controls)
      {
        TabStrip.Add(new TabStripItem(tabPage.Name));
      }
      // The strip's change is applied to SelectedIndex before it is passed on, so handlers already
      // see the new selection.
      TabStrip.SelectedIndexChange += (sender, e) =>
        {
          SelectedIndex = e.NewIndex;
          if (SelectedIndexChange != null)
          {
            SelectedIndexChange(this, e);
          }
        };
    }

    private void SetVisible()
    {
      for (int i = 0; i < TabPageHolder.Controls.Count; i++)
      {
        TabPageHolder.Controls[i].Visible = i == SelectedIndex;
      }
    }
  }
}
