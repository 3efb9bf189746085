/*
 * Combines the department workflow bill contract for Notice with bill message callbacks, and adds
 * a lookup of one notice by message ID.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterfaceAttribute(typeof(NoticeBL))]
    public interface INoticeBL : IDepartmentWorkFlowBillBL<BO.Notice>, IBillMessageCallbackBL
     {
        QUASALIA.B3Frameworks.BO.Notice GetMyNoticeByMessageID(long messageID);
    }
}
