/*
 * Runs an IBLMethod inside a fresh BMContext built for the current BLContext user. Every validator
 * runs first, and an exception from any of them stops the call before Execute. EExecute commits
 * only when Execute returns normally. Otherwise the context is disposed without a commit.
 */
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.BL;

namespace FendaVan.WebPluginFramework
{
    public static class BLMethodExtensions
    {
        public static void EExecute(this IBLMethod method, DomainSpace space)
        {
            using (var ctx = new BMContext(BLContext.User))
            {
                foreach (var validator in method.Validators)
                {
                    validator.Validate(ctx, space);
                }

                method.Execute(ctx, space);
                ctx.Commit();
            }
        }

        /// <summary>
        /// A dry run of the validators only. A BLValidationException yields false, any other
        /// exception propagates, and Execute is never called.
        /// </summary>
        public static bool ECanExecute(this IBLMethod method, DomainSpace space)
        {
            using (var ctx = new BMContext(BLContext.User))
            {
                try
                {
                    foreach (var validator in method.Validators)
                    {
                        validator.Validate(ctx, space);
                    }
                }
                catch (BLValidationException)
                {
                    return false;
                }

                ctx.Commit();
                return true;
            }
        }
    }
}
