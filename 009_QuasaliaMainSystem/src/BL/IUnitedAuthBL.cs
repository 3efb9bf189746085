/*
 * Business interface, bound to UnitedAuthBL, for cross-system login codes and for mapping outer
 * usernames to local usernames per source. GetOrGenCode and Verify have logging turned off; the
 * mapping methods keep it.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace Quasalia.MainSystem.BL
{
    [BusinessInterface(typeof(UnitedAuthBL))]
    public interface IUnitedAuthBL
    {
        [FendaVan.WebPluginFramework.Log(Disabled = true)]
        string GetOrGenCode(string url, string username);

        [FendaVan.WebPluginFramework.Log(Disabled = true)]
        void Verify(string username, string code);

        void AddOuterAuthUser(string source, string outerUsername, string localUsername);

        void DeleteOuterAuthUser(string source, string outerUsername);

        /// <summary>
        /// Works on every user of one source at once, unlike the per-user add and delete above.
        /// </summary>
        void AddAllAuthUsersFromSys(string source);

        void RemoveAllAuthUsers(string source);
    }


}
