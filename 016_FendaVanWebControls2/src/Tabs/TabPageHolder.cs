/*
 * A bare container whose children are the tab pages, in header order.
 */
using System.Web.UI;

namespace FendaVan.WebControls2.Tabs
{
  public class TabPageHolder : Control
  {
  }
}
