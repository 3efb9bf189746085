/*
 * Registers a serializable business-object variant of the permission-tree node template without
 * new members.
 */
using System;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DataForm;

namespace QUASALIA.B3Frameworks.BO
{
    [Serializable]
    [BOClass]
    [Forks.EnterpriseServices.LogicName("权限树用户模板")]
    [DFClass]
    public class OrganizationUserTemplate : OrganizationNodeTemplate
    {
    }
}
