/*
 * Grants plugin security functions to role schemas, adding the name "Plugin.Group.Function" to
 * each role schema listed on the function's group or on the function itself.
 */
using System.Linq;

namespace FendaVan.WebPluginFramework.Initing
{
    class AfterInitPluginClass_AddRoleSchemaFunctions : IInitStep
    {
        public void Execute(InitContext context)
        {
            var roleSchemas = Wpf.Settings.RoleSchemas;
            foreach (var plugin in PluginManager.Current.Plugins)
            {
                var pluginSecurities = plugin.GetExtraInfo().Security;
                foreach (var fg in pluginSecurities)
                    foreach (var func in fg.Functions)
                        foreach (var roleSchema in fg.RoleSchemas.Union(func.RoleSchemas))
                            roleSchemas[roleSchema].Functions.Add(
                                string.Format("{0}.{1}.{2}", plugin.Name, fg.Name, func.Name));
            }
        }

        public string Name
        {
            get { return "初始化用户类型权限"; }
        }
    }
}
