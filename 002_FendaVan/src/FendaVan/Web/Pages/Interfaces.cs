/*
 * Declares page contracts: a part that builds a control, binds data and reports a grade; a
 * delegate turning a message into a control; and an editor exposing an optional value.
 */
using System.Web.UI;
using FendaVan.WebPluginFramework.Messages;

namespace FendaVan.Web.Pages
{
    public interface ICenterPart
    {
        Control CreateControl();
        void DataBind();
        int Grade { get; }
    }
}
namespace FendaVan.WebPluginFramework.Messages
{
    public delegate Control MessageRenderFunc(Message msg);
}
namespace Quasalia.Web.Pages.OnlineConfiguration.Editors
{
    public interface IItemEditor
    {
        bool HasValue { get; }
        object Value { get; set; }
    }
}
