/*
 * Deletes sent messages whose When value is more than seven days before BLContext.Now, on a timer.
 * Start may be called only once, because it checks that no timer exists yet.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using Forks.Utils.Timers;

namespace FendaVan.WebPluginFramework.Messaging
{
    internal sealed class SentMessageSweeper
    {
        private ITimer mTimer;
        public void Start()
        {
            PCheck.IsNull(mTimer);
            mTimer = TimerUtil.New("SentMessageSweeper", Sweep,
                60 * 1000 * 59,
                1000 * 60 * 60 * 24,
                false);
        }
        private static void Sweep()
        {
            var dqDelete = new DQDeleteDom(typeof(SentMessage));
            // Each sweep issues a single delete statement in its own session and commits it before
            // the session is disposed.
            dqDelete.Where.Conditions.Add(DQCondition.LessThan("When",BLContext.Now.AddDays(-7)));
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                session.ExecuteNonQuery(dqDelete);
                session.Commit();
            }
        }
    }
}
