/*
 * Extends the domain base-info contract for CacheTablePlan with a single Rejoin operation that
 * takes one plan object.
 */
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.BL;
namespace QUASALIA.B3Frameworks.CacheTables
{
	[BusinessInterfaceAttribute(typeof(CacheTablePlanBL))]
    public interface ICacheTablePlanBL:IDomainBaseInfoBL<CacheTablePlan>
    {
		[LogicName("重新加入")]
		void Rejoin(CacheTablePlan dmo);
	}
}
