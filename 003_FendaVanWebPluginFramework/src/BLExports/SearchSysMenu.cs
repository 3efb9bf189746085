/*
 * Exported method that searches the current user's menus within the category passed as Name in the
 * space. It returns the matches under Result as a JSON array of Title and Url objects, or as an
 * empty string when nothing matches. It follows GetSysMenu, reuses its MenuResult type, and
 * declares no validators.
 */
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BL;
using clr = System.Reflection;
using FendaVan.WebPluginFramework.BLExports;
using System.Web.Script.Serialization;
namespace FendaVan.WebPluginFramework.BLExports
{
    [BLExport]
    public class SearchSysMenu : IBLMethod
    {
        public void Execute(IBMContext context, Forks.EnterpriseServices.DomainSpace space)
        {
            var catgName = space.As<string>("Name");
            // The user comes from BLContext rather than from context.User. Each hit is a pair:
            // title first, then URL.
            var menus = License.MenuUtil.SearchMenu(BLContext.User, catgName, "");
            if (menus.Count > 0)
            {
                MenuResult[] menusResult = new MenuResult[menus.Count];
                for (int i = 0; i < menus.Count; i++)
                {
                    var item = menus[i];
                    menusResult[i] = new MenuResult { Title = item.Item1, Url = item.Item2 };
                }
                string result = new JavaScriptSerializer().Serialize(menusResult);
                space.Add("Result", result);
            }
            else
                space.Add("Result", string.Empty);
            
        }

        public System.Collections.Generic.IEnumerable<BL.IBLValidator> Validators
        {
            get { return Forks.Utils.Collections.EnumerableUtil.Null<BL.IBLValidator>(); }
        }
    }
}
