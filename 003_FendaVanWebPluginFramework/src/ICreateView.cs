using Forks.EnterpriseServices.SqlDoms;

namespace FendaVan.WebPluginFramework
{
    /// <summary>A class mapped to a database view ([MapToView]) that gives the view's query.</summary>
    public interface ICreateView
    {
        ISqlDom CreateView();
    }
}
