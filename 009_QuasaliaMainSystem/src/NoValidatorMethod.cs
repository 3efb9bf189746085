/*
 * A base for business-layer methods that have no validators, supplying an empty Validators list.
 */
using System.Collections.Generic;
using FendaVan.WebPluginFramework.BL;

namespace Quasalia.MainSystem
{
    public abstract class NoValidatorMethod
    {
        public IEnumerable<IBLValidator> Validators
        {
            get { return this.mValidators; }
        }

        /// <summary>
        /// An empty array, so callers can enumerate Validators without a null check and find
        /// nothing.
        /// </summary>
        private readonly IEnumerable<IBLValidator> mValidators = new IBLValidator[0];
    }
}
