/*
 * Holds a user's default accounting unit (its ID, plus a name filled by a join to AccountingUnit)
 * and copies that default onto a new domain object.
 */
using System;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using System.Xml.Serialization;
using FendaVan.WebControls2;
using Forks.EnterpriseServices.DataForm;
using System.Data.SqlClient;
using QUASALIA.B3Frameworks.Exceptions;
using FendaVan.WebPluginFramework;
namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [LogicName("板块用户基本个性设置")]
    public class B3FrameworksDomainUserProfile : DomainUserProfileBase
    {
        /// <summary>
        /// 默认会计单位ID
        /// </summary>
        [DFDataKind("授权会计单位")]
        [LogicName("默认会计单位")]
        [DFExtProperty("DisplayField", "DefaultAccountingUnit_Name")]
        public long? DefaultAccountingUnit_ID
        {
            get;
            set;
        }

        /// <summary>
        /// 默认会计单位名称
        /// </summary>
        [Join("DefaultAccountingUnit_ID", "ID")]
        [ReferenceTo(typeof(AccountingUnit), "Name")]
        public string DefaultAccountingUnit_Name
        {
            get;
            set;
        }
        /// <summary>
        /// Returns without change when no default ID is set. Otherwise the entity must implement
        /// IWithinAccountingUnit, or a plain Exception naming the entity's type is thrown. On
        /// success it overwrites both the entity's unit ID and its unit name with the profile's
        /// values.
        /// </summary>
        public void FillDefaultAccountingUnit(Entity dmo)
        {
            if (!DefaultAccountingUnit_ID.HasValue)
            {
                return;
            }

            IWithinAccountingUnit dmoInAU = dmo as IWithinAccountingUnit;
            if (dmoInAU == null)
            {
                throw new Exception(dmo.GetType().Name + " Is Not IWithinAccountingUnit");
            }
            dmoInAU.AccountingUnit_ID = DefaultAccountingUnit_ID;
            dmoInAU.AccountingUnit_Name = DefaultAccountingUnit_Name;
        }
    }
}
