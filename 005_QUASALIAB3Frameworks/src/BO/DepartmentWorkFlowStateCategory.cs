/*
 * Declares a serializable entity that adds no members to DomainBaseInfo.
 */
namespace QUASALIA.B3Frameworks.BO
{
	using System;
	
	using Forks.EnterpriseServices;
	using Forks.EnterpriseServices.DomainObjects2;

	[Serializable]
	[LogicName("流程状态分类")]
	public class DepartmentWorkFlowStateCategory : DomainBaseInfo
	{
	}
}
