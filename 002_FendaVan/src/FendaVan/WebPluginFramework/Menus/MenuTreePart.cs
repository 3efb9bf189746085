using System.Web.UI;
using FendaVan.Web.Pages;

namespace FendaVan.WebPluginFramework.Menus
{
    /// <summary>
    /// The portal's menu tree (Center.aspx): the menus the user may open, read one level at a time from
    /// DeepTreeMenuSrc.aspx. The System plugin registers it (PluginClass).
    /// </summary>
    sealed class MenuTreePart : ICenterPart
    {
        public Control CreateControl()
        {
            return new DeepTreeView { TopXmlSrc = WpfPageUrl.ToGlobal("~/DeepTreeMenuSrc.aspx") };
        }

        public void DataBind()
        {
        }

        public int Grade
        {
            get { return 0; }
        }
    }
}
