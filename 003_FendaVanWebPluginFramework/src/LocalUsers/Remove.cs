/*
 * Business-logic method that removes a user from Wpf.UsersCache by the GUID in the request's "id"
 * value, guarded by a single InternalUserValidator instance.
 */
using System;
using System.Collections.Generic;

namespace FendaVan.WebPluginFramework.LocalUsers {
    /// <summary>
    /// 删除用户
    /// </summary>
    [BLExport]
    public sealed class Remove : BL.IBLMethod {
        readonly IEnumerable<BL.IBLValidator> mValidators = new BL.InternalUserValidator[] { Forks.Utils.Object<BL.InternalUserValidator>.Instance };
        public void Execute(BL.IBMContext context, Forks.EnterpriseServices.DomainSpace space) {
            // new Guid throws FormatException when "id" is not in a GUID format.
            Wpf.UsersCache.Remove(new Guid(space.As<string>("id")));
        }

        public IEnumerable<BL.IBLValidator> Validators {
            get { return mValidators; }
        }
    }
}
