/*
 * Business interface for Plate objects, bound to PlateBL; insert, update and delete carry logical
 * names for the framework, while Load has logging turned off.
 */
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices;
namespace Quasalia.MainSystem.BL
{
    [BusinessInterface(typeof(PlateBL))]
    public interface IPlateBL
    {
        [LogicName("新建")]
        void Insert(Plate dmo);
        [LogicName("更新")]
        void Update(Plate dmo);

        [FendaVan.WebPluginFramework.Log(Disabled = true)]
        Plate Load(long id);

        [LogicName("删除")]
        void Delete(Plate plate);
    }
}
