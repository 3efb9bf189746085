/*
 * Rejects a business-logic call unless the context user is named "internal", and exposes a shared
 * one-element validator list for registering this check.
 */
using System;
using System.Collections.Generic;
using Forks.Utils;
using Forks.EnterpriseServices;

namespace FendaVan.WebPluginFramework.BL {
    public class WpfInternalBLValidator : IBLValidator {
        public void Validate(IBMContext context, DomainSpace space) {
            if (context.User.Name != "internal") {
                throw new Exception("用户不是Internal");
            }
        }

        /// <summary>
        /// One shared instance; the validator holds no state, so every caller can reuse it.
        /// </summary>
        static IBLValidator[] mEnumerableValidators = new IBLValidator[] { new WpfInternalBLValidator() };
        public static IEnumerable<IBLValidator> EnumerableValidators {
            get { return mEnumerableValidators; }
        }
    }
}
