/*
 * Business interface for DmoPartialEditSolution; its attribute names DmoPartialEditSolutionBL; it
 * adds no members.
 */
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BL;

namespace QUASALIA.B3Frameworks.BO
{
    [BusinessInterface(typeof(DmoPartialEditSolutionBL))]
    public interface IDmoPartialEditSolutionBL : IDomainBaseInfoBL<DmoPartialEditSolution>
    {
    }
}
