/*
 * Tree node type for the permission tree; the form attributes label ParentID and give its data
 * kind.
 */
using System;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DataForm;
namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [DFClass]
    [LogicName("权限树")]
    [DFCPrompt("上级节点",Property="ParentID")]
    [DFCDataKind("授权权限树",Property="ParentID")] 
    public class Organization:DomainTreeBaseInfo
    {
        #region Propertys
        /// <summary>
        /// Self-join: ParentID is matched to another Organization's ID, and that row's Name fills
        /// ParentName.
        /// </summary>
        [ReferenceTo(typeof(Organization), "Name")]
        [Join("ParentID", "ID")]
        public override String ParentName { get; set; }
        #endregion



    }
}
