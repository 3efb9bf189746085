/*
 * Business interface implemented by BusinessEndBL. It creates at a date, or cancels, an entry
 * keyed by a nullable bill type ID.
 */
using System;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(BusinessEndBL))]
    public interface IBusinessEndBL
    {

        void Create(short? billTypeID, DateTime date);

        void Cancel(short? billTypeID);

    }
}
