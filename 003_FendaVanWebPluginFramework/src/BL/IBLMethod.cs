/*
 * Defines a business method that executes over a business context and a DomainSpace, paired with
 * validators that check the same context and space.
 */
using Forks.EnterpriseServices;
using System.Security.Principal;
using Forks.EnterpriseServices.BusinessInterfaces;
using System.Collections.Generic;
using FendaVan.WebPluginFramework.BL;

namespace FendaVan.WebPluginFramework.BL
{
    public interface IBLMethod
    {
        void Execute(IBMContext context, DomainSpace space);
        IEnumerable<IBLValidator> Validators { get; }
    }

    public interface IBLValidator
    {
        void Validate(IBMContext context, DomainSpace space);
    }
}
