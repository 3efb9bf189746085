/*
 * Guards CargoSpace records on two points: an update may not change the record's Store_ID, and a
 * name only has to be unique among records with the same Store_ID rather than across all records.
 */
using System;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.BL
{
    public class CargoSpaceBL : DomainBaseInfoBL<CargoSpace>, ICargoSpaceBL
    {
        protected override void doUpdate(CargoSpace dmo)
        {
            // Reads the Store_ID already stored for this ID, so the comparison is against
            // persisted data and not against the incoming object.
            var oldStoreId = InnerBLUtil.GetDmoPropertyByID<CargoSpace, long>(Session, "Store_ID", dmo.ID);
            if (oldStoreId != dmo.Store_ID)
            {
                throw new Exception("货位所在的仓库不可更改");
            }
            base.doUpdate(dmo);
        }

        protected override void CheckSameName(CargoSpace dmo)
        {
            if (InnerBLUtil.ExistsDmo(Session, dmo, "Store_ID", "Name"))
            {
                throw new Exception("同一仓库的货位名称重复");
            }
        }
    }
}
