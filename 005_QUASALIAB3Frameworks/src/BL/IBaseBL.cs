/*
 * Generic create, update, delete and load contract for any Base-derived type T. Insert, Update and
 * Delete are event-enabled and bind the object as "dmo", while Load by ID is not.
 */
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.BL
{
    public interface IBaseBL<T> where T : Base
    {
        [BLEventsEnabled]
        [LogicName("新建")]
        void Insert([BLEventsVar("dmo")] T dmo);

        [BLEventsEnabled]
        [LogicName("保存")]
        void Update([BLEventsVar("dmo")] T dmo);

        [LogicName("删除")]
        [BLEventsEnabled]
        void Delete([BLEventsVar("dmo")] T dmo);

        [LogicName("读取")]
        T Load(long id);
    }
}
