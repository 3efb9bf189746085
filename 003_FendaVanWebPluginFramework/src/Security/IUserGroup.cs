
/*
 * A group with a settable ID, name and role schema, plus a non-generic list of its user roles.
 */
using Forks.EnterpriseServices.DomainObjects2;
using System.Diagnostics.CodeAnalysis;

namespace FendaVan.WebPluginFramework.Security
{
    public interface IUserGroup
    {
        long ID { get; set; }
        string Name { get; set; }
        string RoleSchema { get; set; }
        System.Collections.IList UserRoles { get; }
    }
}
