/*
 * Business rules for stores and their cargo spaces. A new store gets a default accounting unit
 * from the current domain user's profile. Saving requires every cargo space to have a non-empty,
 * unique name and passes each one through the cargo space BL's initialization; updating compares
 * against the stored store and refuses the change if any existing cargo space was removed.
 */
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using System;
using System.Linq;

namespace QUASALIA.B3Frameworks.BL
{
    /// <summary>
    /// 仓库BL
    /// </summary>
    public class StoreBL : OrganizationBaseInfoBL<Store>, IStoreBL
    {
        protected override void doInitNewDmo(Store dmo)
        {
            base.doInitNewDmo(dmo);
            // The profile supplies the default accounting unit copied onto the new store.
            var profile = Utils.DomainUserProfileUtil.Load<B3FrameworksDomainUserProfile>();
            profile.FillDefaultAccountingUnit(dmo);
        }

        protected override void beforeSave(Store dmo)
        {
            base.beforeSave(dmo);

            if (dmo.CargoSpaces.Any(item => string.IsNullOrEmpty(item.Name)))
            {
                throw new Exception("货位名称不可为空");
            }

            // Names are compared exactly, so names differing only in case count as distinct.
            if (dmo.CargoSpaces.GroupBy(item => item.Name).Any(g => g.Count() > 1))
            {
                throw new Exception("货位名称重复");
            }

            // Created with this BL as context; each cargo space, whether new or existing, goes
            // through InitNewDmo.
            ICargoSpaceBL cargoSpaceBL = BIFactory.Create<ICargoSpaceBL>(this);
            foreach (var item in dmo.CargoSpaces)
            {
                cargoSpaceBL.InitNewDmo(item);
            }
        }

        protected override void beforeUpdate(Store dmo)
        {
            base.beforeUpdate(dmo);

            // Loads the stored version by ID to compare cargo space lists; new spaces may be
            // added, but any stored space whose ID is absent from the incoming list blocks the
            // update. E.g. stored IDs 1 and 2 with incoming ID 1 only fail because 2 is gone.
            var origStore = Load(dmo.ID);
            var deleteItems = origStore.CargoSpaces.Where(lastItem => !dmo.CargoSpaces.Any(item => item.ID == lastItem.ID)).ToList();
            if (deleteItems.Count > 0)
            {
                throw new Exception("仓库中不可删除货位");
            }

        }

        protected override void beforeDelete(Store dmo)
        {
            base.beforeDelete(dmo);
        }
    }
}
