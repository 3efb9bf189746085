/*
 * Bill lifecycle contract layered on the entity and CRUD contracts: check and uncheck, finish and
 * unfinish, nullify and unnullify, each taking the bill bound as "dmo".
 */
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.BL
{
    public interface IBillBL<T> : IEntityBL<T>, IBaseBL<T> where T : Bill
    {
        [LogicName("审核")]
        [BLEventsEnabled]
        void Check([BLEventsVar("dmo")] T dmo);

        [BLEventsEnabled]
        [LogicName("撤销")]
        void UnCheck([BLEventsVar("dmo")] T dmo);

        [BLEventsEnabled]
        [LogicName("完毕")]
        void Finish([BLEventsVar("dmo")] T dmo);

        [LogicName("撤销完毕")]
        [BLEventsEnabled]
        void UnFinish([BLEventsVar("dmo")] T dmo);

        [BLEventsEnabled]
        [LogicName("作废")]
        void Nullify([BLEventsVar("dmo")] T dmo);

        /// <summary>
        /// UnNullify carries no BLEventsEnabled attribute, unlike the other five transitions in
        /// this interface.
        /// </summary>
        [LogicName("撤销作废")]
        void UnNullify([BLEventsVar("dmo")] T dmo);
    }
}
