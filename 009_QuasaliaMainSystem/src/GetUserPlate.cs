/*
 * Exposes a business-layer method with no validators that stores the value returned by
 * PlateManager.GetUserPlate() in the domain space under the name "Result".
 */
using System.Collections.Generic;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DomainObjects2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;

namespace Quasalia.MainSystem
{
    [FendaVan.WebPluginFramework.BLExport]
    public class GetUserPlate : IBLMethod
    {
        public void Execute(IBMContext context, DomainSpace space)
        {
            space.Add("Result", PlateManager.GetUserPlate());
        }
        public IEnumerable<IBLValidator> Validators
        {
            get
            {
                return Forks.Utils.Collections.EnumerableUtil.Null<IBLValidator>();
            }
        }
    }
}
