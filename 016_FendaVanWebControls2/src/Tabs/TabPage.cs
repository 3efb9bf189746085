/*
 * A panel that carries the name its tab header shows.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2.Tabs
{
  public class TabPage : Panel
  {
    public readonly string Name;

    public TabPage(string name)
    {
      Name = name;
    }

    public void Add(Control ctrl)
    {
      this.EAdd(ctrl);
    }
  }

}
