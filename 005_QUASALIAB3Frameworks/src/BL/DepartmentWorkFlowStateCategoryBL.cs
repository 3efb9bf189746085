/*
 * Provides the domain base-info business logic for DepartmentWorkFlowStateCategory through the
 * generic base class, adding no behaviour of its own.
 */
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using Forks.Utils;

namespace QUASALIA.B3Frameworks.BL
{
    public class DepartmentWorkFlowStateCategoryBL : DomainBaseInfoBL<DepartmentWorkFlowStateCategory>, IDepartmentWorkFlowStateCategoryBL
    {

    }
}
