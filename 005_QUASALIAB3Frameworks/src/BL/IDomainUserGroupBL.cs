/*
 * Declares the business contract for domain user groups, building on IDomainBaseInfoBL and adding
 * role assignment from a list of RoleBase, plus adding and removing members by group ID and user
 * IDs.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;

using FendaVan.WebPluginFramework.Security;
using System.Collections.Generic;


namespace QUASALIA.B3Frameworks.BL
{
	[BusinessInterfaceAttribute(typeof(DomainUserGroupBL))]
	[LogicName("板块用户组")]
    public interface IDomainUserGroupBL:IDomainBaseInfoBL<QUASALIA.B3Frameworks.BO.DomainUserGroup>
    {
		[LogicName("保存授权")]
		void SaveAllRoles(QUASALIA.B3Frameworks.BO.DomainUserGroup group,IList<RoleBase> roleList);
		void AddUsers(long groupID,IList<long> userIDList);
		void RemoveUsers(long groupID,IList<long> userIDList);
	}
}
