/*
 * Domain user contract implemented by DomainUserBL. It finds the domain user for a domain and user
 * ID pair without logging, and creates one from a username, password, role schema and remark. It
 * also adds an existing user, saves a complete role list, and fetches a cached user by ID.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.Security;
using Forks.EnterpriseServices.DataForm;
using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BL;

namespace QUASALIA.B3Frameworks.BL
{
    [BusinessInterface(typeof(DomainUserBL))]
    public interface IDomainUserBL : IDomainBaseInfoBL<BO.DomainUser>
    {
        [Log(Disabled = true)]
        DomainUser LoadByUser(long domainID, long userID);

        void CreateDomainUser(string username, string password, string roleSchema, string remark);

        void AddSelectedUser(long userID);

        [LogicName("保存权限")]
        void SaveAllRoles(DomainUser mDomainUser, IList<RoleBase> iList);

        DomainUser GetCachedUser(long domainUserID);
    }
}
