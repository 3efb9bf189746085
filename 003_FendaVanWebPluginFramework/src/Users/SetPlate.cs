/*
 * Moves a named user to another plate. The validator requires the user-management role on the main
 * system and an internal user on every other subsystem. On the main system, Execute forwards the
 * same space to /_bc/Wpf/Users/SetPlate inside WpfInternalUserScope after the local change, then
 * asks the auth endpoint to log the user out.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework;

namespace FendaVan.WebPluginFramework.Users
{
    /// <summary>
    /// Parameters:
    ///   Username string
    ///   PlateID long
    /// Return:
    /// </summary>
    [Forks.EnterpriseServices.BLExport]
    public class SetPlate : IBLMethod
    {
        private class BLValidator : IBLValidator
        {
            #region IBLValidator Members

            public void Validate(IBMContext context, DomainSpace space)
            {
                if (Wpf.SubSystem == SystemNames.MainSystem)
                {
                    new RoleValidator("System.系统维护.用户管理").Validate(context, space);
                }
                else
                {
                    new InternalUserValidator().Validate(context, space);
                }
            }

            #endregion
        }

        public void Execute(IBMContext context, DomainSpace space)
        {
            var username = space.As<string>("Username");
            var plateID = space.As<long>("PlateID");
            var userBL = BIFactory.Create<IUserBL>(context);
            WpfUser user = userBL.Get(username);
            userBL.SetPlate(user, plateID);
            if (Wpf.SubSystem == "MainSystem")
            {
                string endPoint = "/_bc/Wpf/Users/SetPlate";
                // The forward runs under WpfInternalUserScope, matching the InternalUserValidator
                // that non-main subsystems apply to this method.
                using (new WpfInternalUserScope())
                {
                    RemoteBL.Call(endPoint, space);
                }
                
                // Logout is requested only after the local update and the forward have both
                // returned.
                ForceUserLogout(user);
            }
        }

        private static void ForceUserLogout(WpfUser user)
        {
            var endPoint = "/MainSystem/Main/Auth/ForceUserLogout";
            var space = new DomainSpace { { "Name", user.Name } };
            // Runs outside any internal user scope, so the call uses the current caller's
            // identity.
            RemoteBL.Call(endPoint, space);
        }

        #region IBLMethod Members

        public IEnumerable<IBLValidator> Validators
        {
            get { return new IBLValidator[] { new BLValidator() }; }
        }

        #endregion
    }
}
