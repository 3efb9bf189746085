/*
 * Extends the entity and CRUD contracts for BaseInfo types with Start and Stop. Both are
 * event-enabled operations that bind the object as "dmo".
 */
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.BL
{
    public interface IBaseInfoBL<T> : IEntityBL<T>, IBaseBL<T> where T : BaseInfo
    {
        [LogicName("启用")]
        [BLEventsEnabled]
        void Start([BLEventsVar("dmo")] T dmo);

        [LogicName("停用")]
        [BLEventsEnabled]
        void Stop([BLEventsVar("dmo")] T dmdo);
    }
}
