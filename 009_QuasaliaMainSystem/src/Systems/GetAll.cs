/*
 * Exported business method that lists every entry of Global.Systems. It writes their names and
 * display names into the DomainSpace as two string arrays, under "names" and "displayNames".
 */
using System.Collections.Generic;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace Quasalia.MainSystem.Systems
{
    /// <summary>
    /// 获取系统列表
    /// </summary>
    [BLExport]
    public class GetAll : IBLMethod
    {
        #region IBLMethod Members

        public void Execute(IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            List<string> names = new List<string>();
            List<string> displayNames = new List<string>();
            foreach (var item in Global.Systems)
            {
                names.Add(item.Name);
                displayNames.Add(item.DisplayName);
            }
            space["names"] = names.ToArray();
            space["displayNames"] = displayNames.ToArray();
        }

        public IEnumerable<IBLValidator> Validators
        {
            get { return Forks.Utils.Collections.EnumerableUtil.Null<IBLValidator>(); }
        }
        #endregion
    }
}
