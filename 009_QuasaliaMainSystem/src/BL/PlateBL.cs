/*
 * Thin data-access layer for Plate objects: each method forwards to the inherited Session, and
 * Load builds a DmoIdentity from the Plate type and the long ID.
 */
using System;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem.BL
{
    public class PlateBL : Forks.EnterpriseServices.BusinessInterfaces.BusinessClass, IPlateBL
    {
        public void Insert(Plate dmo)
        {
            Session.Insert(dmo);
        }

        public void Update(Plate dmo)
        {
            Session.Update(dmo);
        }

        public Plate Load(long id)
        {
            return (Plate)Session.Load(
                new Forks.EnterpriseServices.DomainObjects2.DmoIdentity(
                    typeof(Plate), id));
        }

        public void Delete(Plate plate)
        {
            // An ID of 0 is rejected with an exception before Session.Delete is reached.
            if (plate.ID == 0)
            {
                throw new Exception("不能删除ID为0的板块");
            }
            Session.Delete(plate);
        }
    }
}
