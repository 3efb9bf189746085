/*
 * Base for background tasks that change domain data. The caller must first call AttachDomainUser
 * with a non-zero DomainUser ID. Execute then runs ExecuteInDomain inside a
 * SpecialDomainUserBLScope built from that ID, and disposes the scope even if the work throws.
 */
using QUASALIA.B3Frameworks;
using System;
using FendaVan.WebPluginFramework.QueueTasks;

namespace QUASALIA.B3Frameworks
{
    /// <summary>
    /// 封装对板块数据进行修改的统一的函数对象，统一使得调用其的上下文为特定的板块上下文
    /// </summary>
    public abstract class DomainDataUpdateActionBase :IDomainDataUpdateAction, ITask
    {
        long mDomainUserID = 0;

        public void AttachDomainUser(long domainUserID)
        {
            mDomainUserID = domainUserID;
        }

        public void Execute()
        {
            // Zero is the unattached default, so calling Execute before AttachDomainUser fails
            // here instead of running under no domain user.
            if (mDomainUserID == 0)
                throw new Exception("板块后台任务未附加用户");
            using (new SpecialDomainUserBLScope(mDomainUserID))
            {
                ExecuteInDomain();
            }
        }

        public abstract string Name { get;  }

        public abstract void ExecuteInDomain();
    }
}
