/*
 * Saves timer task logs after trimming ErrorDescribe to fit its 4000-character column, so a
 * 4500-character text keeps only its first 4000 characters.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using System.ServiceModel;
using Forks.Utils;

namespace FendaVan.WebPluginFramework.TimerTasks
{
    public class TimerTaskLogBL : BusinessClass,ITimerTaskLogBL
    {
        public void Insert(TimerTaskLog dmo)
        {
            var maxLength = 4000;
            if (dmo.ErrorDescribe.Length > maxLength)
                dmo.ErrorDescribe = dmo.ErrorDescribe.Substring(0, maxLength);
            Session.Insert(dmo);
        }
    }
}
