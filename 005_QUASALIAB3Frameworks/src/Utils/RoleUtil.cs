/*
 * Reports whether PluginManager can resolve a role name, and treats any exception thrown by
 * ResolveRole as the role not existing.
 */
using FendaVan.WebPluginFramework;
namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// 角色工具类
    /// </summary>
    public static class RoleUtil
    {

        /// <summary>
        /// 角色是否存在？
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public static bool IsRoleExists(string role)
        {
            try
            {
                PluginManager.Current.ResolveRole(role);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
