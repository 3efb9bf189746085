/*
 * Abstract base info tied to one node of the permission tree. Organization_ID is the stored key.
 * Organization_Name and Organization_Depth are read through joins on that key, and
 * Organization_TreeName joins the two to show the node indented by its depth. AccountingUnit
 * inherits all of this through IOrganizationLimit.
 */
using System;
using Forks.EnterpriseServices.DomainObjects2;
using System.Windows;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataDictionary;
using FendaVan.WebControls2;
using Forks.Utils;
using QUASALIA.B3Frameworks;
using System.ComponentModel;
using QUASALIA.B3Frameworks.Utils;
using QUASALIA.B3Frameworks.Attributes;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    public abstract class OrganizationBaseInfo : DomainBaseInfo, IOrganizationLimit
    {
        #region 特性字段
        private string _organization_Name;
        private int? _organization_Depth;
        /// <summary>
        /// A non-nullable long, so an object without a node carries 0, not null.
        /// </summary>
        private long _organization_ID;
        #endregion

        #region 数据表的列属性
        /// <summary>
        /// 所在权限树名称
        /// </summary>
        [JoinAttribute("Organization_ID", "ID")]
        [ReferenceTo(typeof(Organization), "Name")]
        [LogicName("所在权限树")]
        public string Organization_Name
        {
            get
            {
                return this._organization_Name;
            }
            set
            {
                this._organization_Name = value;
            }
        }

        /// <summary>
        /// Joined from the organization's Depth. It is nullable because it stays unset until the
        /// join fills it.
        /// </summary>
        [ReferenceTo(typeof(Organization), "Depth")]
        [JoinAttribute("Organization_ID", "ID")]
        public int? Organization_Depth
        {
            get
            {
                return this._organization_Depth;
            }
            set
            {
                this._organization_Depth = value;
            }
        }

        /// <summary>
        /// Computed on every read and never stored. Forms use it as the display text for
        /// Organization_ID.
        /// </summary>
        [NonDmoProperty]
        public string Organization_TreeName
        {
            get
            {
                // The prefix from TreeUtil depends on the depth and is followed by the name. If
                // the joins have not filled either value, concatenating a null name adds nothing,
                // so only the prefix for a null depth remains.
                return TreeUtil.GetTreePrefix(Organization_Depth)+Organization_Name;
            }
        }
        /// <summary>
        /// 所在权限树(已授权)
        /// </summary>
        [LogicName("权限树")]
        [DFExtProperty("DisplayField", "Organization_TreeName")]
        [DFDataKind("授权权限树")]
        [DFExtProperty("WebControlType", DFEditControl.提示框)]
        [DFExtProperty("WebControlFeatures", new string[] { "NullAsZero" })]
        [DbColumn(Index = IndexType.NonUnique, DefaultValue = 0)]
        public long Organization_ID
        {
            get
            {
                return this._organization_ID;
            }
            set
            {
                this._organization_ID = value;
            }
        }
        #endregion
    }
}
