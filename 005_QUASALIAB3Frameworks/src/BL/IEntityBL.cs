/*
 * Defines generic operations for a business layer over any Entity type: lock, unlock, new-object
 * initialization, minimal loading by ID, print and preview.
 */
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    public interface IEntityBL<T> : IBaseBL<T> where T : Entity
    {
		[LogicName("锁定")]
        [BLEventsEnabled]
        void Lock([BLEventsVar("dmo")]T dmo);
		[LogicName("解锁")]
        [BLEventsEnabled]
		void UnLock([BLEventsVar("dmo")]T dmo);

		[Log(Disabled = true)]
        [BLEventsEnabled]
		[LogicName("初始化")]
        void InitNewDmo([BLEventsVar("dmo")]T dmo);

		/// <summary>
		/// LoadMinDmo is the only member here that takes an ID and returns an object, and it has
		/// neither a LogicName nor BLEventsEnabled.
		/// </summary>
		[Log(Disabled = true)]
        T LoadMinDmo(long id);

		[BLEventsEnabled]
		[LogicName("打印")]
        void Print([BLEventsVar("dmo")]T dmo);
		[BLEventsEnabled]
		[LogicName("预览")]
        void Preview([BLEventsVar("dmo")]T dmo);
    }
}
