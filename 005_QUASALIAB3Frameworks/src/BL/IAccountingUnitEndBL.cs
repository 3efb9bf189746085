/*
 * Business interface implemented by AccountingUnitEndBL. Create takes an accounting unit ID and a
 * date, and Cancel takes only the ID.
 */
using System;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices;
namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(QUASALIA.B3Frameworks.BL.AccountingUnitEndBL))]
    public interface IAccountingUnitEndBL
    {

        void Create(long accountingUnitID, DateTime date);

        void Cancel(long accountingUnitID);

    }
}
