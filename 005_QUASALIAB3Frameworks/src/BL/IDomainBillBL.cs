/*
 * Extends the bill contract for DomainBill types so a bill can be set as the template for new
 * bills, and that setting can be cancelled.
 */
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices;

namespace QUASALIA.B3Frameworks.BL
{
    public interface IDomainBillBL<TDmo>:IBillBL<TDmo> where TDmo: DomainBill
    {
        [LogicName("设置为新建模版")]
        void SetAsNewTemplate(TDmo dmo);

        void CancelNewTemplate();
    }
}
