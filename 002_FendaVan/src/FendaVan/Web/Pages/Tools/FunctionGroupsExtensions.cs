/*
 * Narrows a plugin's function groups to what a role schema permits. Each group is copied with its
 * name and features and keeps only the functions whose bit mask passes the schema's filter. A
 * group left with no functions is dropped from the result.
 */
using System.Collections.Generic;
using FendaVan.WebPluginFramework._Extra;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Plugins;

namespace FendaVan.Web.Pages.Tools
{
    static class FunctionGroupsExtensions
    {
        public static IList<FunctionGroup> GetPermissionGroups(this IList<FunctionGroup> groups, Plugin plugin, string roleSchemaName)
        {
            var result = new List<FunctionGroup>();

            var roleSchema = Wpf.Settings.RoleSchemas[roleSchemaName];

            foreach (var item in groups)
            {
                var group = new FunctionGroup {Name = item.Name, Features = item.Features};

                foreach (var func in item.Functions)
                {
                    // When the schema lookup yields null, every function is kept; otherwise a
                    // Filter result of 0 for the function's mask hides it.
                    if (roleSchema == null || roleSchema.Filter(plugin, item.Name, func.BitMask) != 0)
                    {
                        group.Functions.Add(func);
                    }
                }

                if(group.Functions.Count > 0)
                    result.Add(group);
            }

            return result;
        }
    }
}
