/*
 * Sets a user's remark locally. When running as the main system, it also forwards the same
 * Username and Remark space to /_bc/Wpf/Users/SetRemark under WpfInternalUserScope.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;

namespace FendaVan.WebPluginFramework.Users
{
    /// <summary>
    /// Parameters:
    ///  Username string
    ///  Remark string
    /// Return:
    /// </summary>
    [BLExport]
    public class SetRemark : IBLMethod
    {
        #region IBLMethod Members

        public void Execute(IBMContext context, DomainSpace space)
        {
            var username = space.As<string>("Username");
            var remark = space.As<string>("Remark");
            var userBL = BIFactory.Create<IUserBL>(context);
            var user = userBL.Get(username);
            userBL.SetRemark(user, remark);
            // Other subsystems apply the change locally only; only the main system forwards it.
            if (Wpf.SubSystem == "MainSystem")
            {
                string endPoint = "/_bc/Wpf/Users/SetRemark";
                using (new WpfInternalUserScope())
                {
                    RemoteBL.Call(endPoint, space);
                }
            }
        }

        public System.Collections.Generic.IEnumerable<IBLValidator> Validators
        {
            // This method declares no validators.
            get { return Forks.Utils.Collections.EnumerableUtil.Null<IBLValidator>(); }
        }

        #endregion


    }
}
