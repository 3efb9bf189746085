/*
 * Domain base-info contract for ContentTemplate, implemented by ContentTemplateBL. It adds a
 * lookup by name whose calls are not logged.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(ContentTemplateBL))]
    public interface IContentTemplateBL:IDomainBaseInfoBL<ContentTemplate>
    {
        [Log(Disabled=true)]
        ContentTemplate LoadByName(string name);
    }
}
