/*
 * An exported business method. It reports whether the calling user holds the role named in the
 * Role entry and writes the bool to Result. It declares no validators.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.BL;
using FendaVan.WebPluginFramework;

namespace FendaVan.WebPluginFramework.Users
{
    /// <summary>
    /// Parameters:
    ///   Role string
    ///   略去了系统名称表示强制要求是系统角色。
    /// Return:
    ///   Result bool
    /// </summary>
    [Forks.EnterpriseServices.BLExport]
    public class IsInRole : IBLMethod
    {
        public void Execute(IBMContext context, DomainSpace space)
        {
            var role = space.As<string>("Role");
            space.Add("Result", context.User.IsInRole(role));
        }

        public IEnumerable<IBLValidator> Validators
        {
            get { return Forks.Utils.Collections.EnumerableUtil.Null<IBLValidator>(); }
        }
    }
}
