/*
 * Adds approval handling by message ID to the entity contract for ExternalMessage: recording a
 * result with a foreign ID and an Int16 code, running the approve or reject action, and inserting
 * an AlarmMessage.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterfaceAttribute(typeof(ExternalMessageBL))]
    public interface IExternalMessageBL : IEntityBL<BO.ExternalMessage>
     {

        [Log(Disabled = true)]
        void AcceptApproveResult(long messageID, string foreignID, Int16 result);

        [Log(Disabled = true)]
        void DoApproveAction(long mesageID);

        [Log(Disabled = true)]
        void DoRejectAction(long mesageID);

        [Log(Disabled = true)]
        void InsertAlarmMessage(AlarmMessage message);
    }
}
