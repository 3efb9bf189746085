 /*
  * Exposes JSON-RPC endpoints that read and save a user's role permissions for each plugin, and
  * that list, load, save and delete named role themes. Stored permissions hold one 64-bit mask per
  * plugin and role group. Each function in a group's security definition owns a bit mask, and a
  * role counts as enabled when its mask overlaps the stored one. Group definitions come from each
  * plugin's extra info, with the licensed set preferred. Reads merge those definitions with the
  * stored masks. Saves turn enabled function names back into masks and pass the result to the role
  * business service.
  */
 namespace FendaVan.WebPluginFramework.Rpcs
 {
     using System;
     using System.Collections.Generic;
     using System.Linq;
     using Forks.EnterpriseServices.DomainObjects2;
    using Forks.EnterpriseServices.DomainObjects2.DQuery;
    using DQuery = Forks.EnterpriseServices.DomainObjects2.DQuery;
     using Forks.EnterpriseServices.JsonRpc;
     using Forks.EnterpriseServices.BusinessInterfaces;
     using FendaVan.WebPluginFramework.Plugins;
     using System.Data;
     using FendaVan.WebPluginFramework.Security;
     using Forks.Utils.Collections;

     [Rpc]
     static class Roles
     {
        [Rpc]
         public static Dictionary<string, List<RoleGroup>> GetUserRoles(string userName)
         {
             var roles = GetCurrentUserRoles(userName);

             // Every plugin's groups are built with all roles disabled. The loop below then flips
             // flags on these same RoleGroup objects through the lookup dictionaries, so result
             // carries the stored state.
             var result = Plugins.ToDictionary(x=>x.Name, p => GetGroups(p).Select(g => new RoleGroup(g.Name, g.Functions.Select(r => new Role(r.Name, false, r.BitMask)).ToList())).ToList());


             var dbRoles = new Dictionary<string, Dictionary<string, RoleGroup>>();
             foreach (var x in roles)
             {
                 // The group-name lookup for each plugin is built once, on first use. Indexing
                 // result requires the stored role's plugin name to be one of the loaded plugins.
                 var plugin = dbRoles.GetOrAdd(x.Plugin, p => result[p].ToDictionary(k => k.Name));
                 // A null lookup result, meaning no group with the stored name, leaves that stored
                 // row without effect.
                 var t = plugin.Get(x.RoleGroup);
                 if (t != null)
                 {
                     foreach (var y in t.Roles)
                     {
                         // For example, a function mask of 4 against stored bits 6 gives 4 & 6 =
                         // 4, so it is enabled. A mask of 1 gives 0, so it stays disabled.
                         y.Enabled = !((y.BitMask & x.RoleBits) == 0);
                     }
                 }
             }

             return result;
         }

        [Rpc]
        public static List<Tuple<Int64?, string>> GetRoleThemes()
        {
            var result = new List<Tuple<Int64?, string>>();
            using (var session = Dmo.NewSession())
            {
                // Selects the ID and Name of every theme, ordered by ID; each row becomes one
                // tuple.
                var dom = new DQuery.DQueryDom(new JoinAlias(typeof(RoleTheme)));
                dom.Columns.Add( DQuery.DQSelectColumn.Field("ID"));
                dom.Columns.Add(DQuery.DQSelectColumn.Field("Name"));
                dom.OrderBy.Expressions.Add(DQuery.DQOrderByExpression.Create("ID"));

                using (var reader = session.ExecuteReader(dom))
                {
                    while (reader.Read())
                    {
                        result.Add(Tuple.Create((Int64?)reader[0], (string)reader[1]));
                    }
                }
                session.Commit();
            }

            return result;
        }

        [Rpc]
        public static void RemoveRoleTheme(Int64 id)
        {
            using (var session = Dmo.NewSession())
            {
                // Deletes by identity alone, without loading the theme first.
                var item = new DmoIdentity(typeof(RoleTheme), id);
                session.AddDelete(item);
                session.Commit();
            }
        }

         /// <summary>
         /// Unknown plugin or group names yield an empty sequence rather than null.
         /// </summary>
         static IEnumerable<Function> GetFunctions(string plugin, string group)
         {
             var p = PluginManager.Current.FindByName(plugin);
             if (p == null)
             {
                 return Enumerable.Empty<Function>();
             }
             var g = GetGroups(p).FirstOrDefault(x => x.Name == group);

             if (g == null)
             {
                 return Enumerable.Empty<Function>();
             }

             return g.Functions;
         }

        [Rpc]
        public static List<Tuple<string, List<Tuple<string, List<string>>>>> GetRoleTheme(Int64 id)
        {
            // Converts a stored mask back into the names of the functions whose bits it contains.
            // A zero mask skips the plugin lookup entirely.
            Func<ThemeRole, List<string>> toFunctions = (t) =>
            {
                if (t.RoleBits == 0)
                {
                    return new List<string>(0);
                }

                return GetFunctions(t.Plugin, t.RoleGroup).Where(f => (f.BitMask & t.RoleBits) != 0).Select(f => f.Name).ToList();
            };

            RoleTheme o = (RoleTheme)Dmo.Load(typeof(RoleTheme), id);

            // Plugins are sorted by name and then grouped. Groups with no matching functions are
            // dropped, and so are plugins left with no groups. The result has the shape plugin →
            // (group → function names), the same shape SaveRoleTheme accepts.
            return o.Roles.OrderBy(x => x.Plugin).GroupBy(x => x.Plugin).Select(x => Tuple.Create(x.Key,
                x.Select(g => Tuple.Create(g.RoleGroup, toFunctions(g))).Where(g => g.Item2.Any()).ToList())).Where(x => x.Item2.Any()).ToList();

        }

        /// <summary>
        /// Each function name is resolved with First in its group's definitions, so an unknown name
        /// throws. For example, names with masks 1 and 4 store roleBits 5. Every listed group is
        /// added, even one whose mask is 0.
        /// </summary>
        [Rpc]
        public static Int64 SaveRoleTheme(string name, List<Tuple<string, List<Tuple<string, List<string>>>>> roles)
        {
            RoleTheme theme = new RoleTheme() { Name = name };
            foreach (var x in roles)
            {
                foreach (var y in x.Item2)
                {
                    var t = GetFunctions(x.Item1, y.Item1);
                    Int64 roleBits = 0;
                    foreach (var f in y.Item2)
                    {
                        Int64 t1 = t.First(x1 => x1.Name == f).BitMask;
                        roleBits |= t1;
                    }
                    theme.Roles.Add(new ThemeRole(x.Item1, y.Item1, roleBits));
                }
            }

            using (var session = Dmo.NewSession())
            {
                session.AddNew(theme);
                session.Commit();

                // The ID is read after Commit, once the new theme has been persisted.
                return theme.ID;
            }
        }

        #region Implementation


        static IEnumerable<Plugin> Plugins
         {
             get { return PluginManager.Current.Plugins; }
         }

         static DmoCollection<UserRole> GetCurrentUserRoles(string userName)
         {
             var user = GetUserByName(userName);
             return GetCurrentUserRoles(user);
         }

         static DmoCollection<UserRole> GetCurrentUserRoles( WpfUser user)
         {
             var service = BIFactory.Create<IRoleBL>();

             return service.GetAll(user);
         }

         static void SaveUserRoles(string userName, DmoCollection<UserRole> roles)
         {
             var user = GetUserByName(userName);
             var service = BIFactory.Create<IRoleBL>();

             service.SaveAll(user, roles.Select(item => (RoleBase)item).ToList());
         }

         static WpfUser GetUserByName(string userName)
         {
             var service = BIFactory.Create<IUserBL>();

             return service.Get(userName);
         }

         /// <summary>
         /// LicensedSecurity is used whenever it is non-null; otherwise the plugin's plain Security
         /// definition applies.
         /// </summary>
         static IEnumerable<FunctionGroup> GetGroups(Plugin plugin)
         {
             var info = plugin.GetExtraInfo();

             return info.LicensedSecurity ?? info.Security;
         }

         [Rpc]
         public static void SaveUserRoles(string userName, Dictionary<string, List<RoleGroup>> roles)
         {
             // The stored rows are reconciled in place. Each existing row gets the mask recomputed
             // from the request, or is removed when that mask is 0, which includes groups absent
             // from the request. Requested groups with no stored row are then added whatever their
             // mask, and the whole set is saved.
             var currentRoles = GetCurrentUserRoles(userName);

             // ToList takes a snapshot, so rows can be removed from currentRoles while the loop
             // runs.
             foreach (var dbrole in currentRoles.ToList())
             {
                 var r = GetRole(roles, dbrole);
                 if (r.RoleBits == 0)
                 {
                     currentRoles.Remove(dbrole);
                 }
                 else
                 {
                     dbrole.RoleBits = r.RoleBits;
                 }
             }

             foreach (var role in FlattenRoles(roles))
             {
                 if (!Exist(currentRoles, role))
                 {
                     currentRoles.Add(ToDbRole(role));
                 }
             }

             // Calls the private overload, which casts each row to RoleBase for the service.
             SaveUserRoles(userName, currentRoles);
         }


         static IEnumerable<Tuple<string, RoleGroup>> FlattenRoles(Dictionary<string, List<RoleGroup>> roles)
         {
             return roles.SelectMany(x => x.Value.Select(r => Tuple.Create(x.Key, r)));
         }

         static UserRole ToDbRole(Tuple<string, RoleGroup> roleTuple)
         {
             var r = roleTuple.Item2;
             string p = roleTuple.Item1;

             // A new row with ID 0 is added; the mask is computed from the group's enabled roles.
             return new UserRole(0, p, r.Name, ToRoleBits(p, r));
         }

         static bool Exist(IEnumerable<UserRole> dbroles, Tuple<string, RoleGroup> roleTuple)
         {
             return dbroles.Any(x => x.Plugin == roleTuple.Item1 && x.RoleGroup == roleTuple.Item2.Name);
         }

         static UserRole GetRole(Dictionary<string, List<RoleGroup>> roles, UserRole dbrole)
         {
             var pluginName = dbrole.Plugin;
             var roleGroup = dbrole.RoleGroup;

             // When the request names the same plugin and group more than once, the first match
             // wins.
             var r = FlattenRoles(roles).FirstOrDefault(x => x.Item1 == pluginName && x.Item2.Name == roleGroup);

             if (r == null)
             {
                 // A group missing from the request maps to mask 0, which makes the caller remove
                 // the stored row.
                 return new UserRole(0, pluginName, roleGroup, 0);
             }

             var requiredRole = r.Item2;
             return new UserRole(0, r.Item1, requiredRole.Name, ToRoleBits(pluginName, requiredRole));

         }

         static Int64 ToRoleBits(string pluginName, RoleGroup roleGroup)
         {
             var groups = GetGroups(PluginManager.Current.FindByName(pluginName));

             // First throws if the plugin has no group with this name.
             var functions = groups.First(x => x.Name == roleGroup.Name).Functions;

             // ORs the masks of the enabled roles, starting from 0. For example, enabled roles
             // with masks 2 and 8 give 10.
             return roleGroup.Roles.Select(x => GetBitMask(x, functions)).Aggregate(0L, (x, y) => x | y);
         }

         static Int64 GetBitMask(Role x, IEnumerable<Function> functions)
         {
             if (!x.Enabled)
             {
                 return 0;
             }

             // Disabled roles and names unknown to the definition both contribute 0.
             Function f = functions.FirstOrDefault(f1 => f1.Name == x.Name);

             if (f == null)
             {
                 return 0;
             }

             return f.BitMask;
         }

         #endregion

     }
 }
