/*
 * Data patch that loads every BLMethodEventsRec row and fills in its Interface, Plugin and
 * MethodName from the loaded plugins. It scans each plugin's assemblies for business interfaces
 * that have at least one BLEventsEnabled method. It then builds a key for each such method and
 * copies details onto every record whose Method equals that key. Records with no matching method
 * keep their stored values, and the whole collection is attached back to the session at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Reflection;
using FendaVan.WebPluginFramework.Plugins;
using FendaVan.WebPluginFramework.Install;
using Forks.Utils;
using Forks.Utils.Data;
using FendaVan.WebPluginFramework.BL;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework.BIPlugins;
using FendaVan.WebControls2;

namespace FendaVan.WebPluginFramework.DataPatches
{
    [DataPatch]
    public class BLMethodEventsRecPatch : IDataPatch
    {
        #region IDataPatch 成员

        public void Execute(Forks.EnterpriseServices.BusinessInterfaces.TransactionContext context)
        {
            DmoCollection<BLMethodEventsRec> recs = new DmoCollection<BLMethodEventsRec>();

            // Loads every record unfiltered, so all later matching happens in memory.
            context.Session.Fill(recs, new DmoQuery(typeof(BLMethodEventsRec)));

            foreach (var item in PluginManager.Current.Plugins)
            {
                var ifs = GetBLInterfaces(item);
                foreach (var iff in ifs)
                {
                    var methods = GetBLMethods(iff.PhyName);
                    foreach (var m in methods)
                    {
                        // Each method key is compared with every record, so duplicate records all
                        // get updated. If the same key turns up again in a later plugin or
                        // interface, the last match wins.
                        foreach (var rec in recs)
                        {
                            if (m.PhyName == rec.Method)
                            {
                                rec.Interface = iff.PhyName;
                                rec.Plugin = item.Name;
                                rec.MethodName = m.DisplayName;
                            }
                        }
                    }
                }
            }
            // Attaches the modified collection to the session so the in-memory changes belong to
            // the patch transaction.
            context.Session.AttachDmoCollection(recs);
        }

        #endregion
        #region 私有方法
        /// <summary>
        /// Yields one WordPair per qualifying interface: its logic name, and the type name that
        /// GetBLMethods later resolves with Type.GetType.
        /// </summary>
        static IEnumerable<WordPair> GetBLInterfaces(Plugin plugin)
        {
            foreach (var ass in plugin.GetAssembliesByType(AssemblyFileTypes.Assembly))
            {
                var bls = ReflectionUtil.GetMarkedInterfaces(ass, typeof(Forks.EnterpriseServices.BusinessInterfaces.BusinessInterfaceAttribute), true);
                foreach (var bl in bls)
                {
                    // Interfaces without any BLEventsEnabled method are skipped entirely.
                    if (HasBLMethodEventsDefined(bl))
                    {
                        yield return new WordPair(Forks.EnterpriseServices.LogicNameAttribute.GetLogicName(bl), ReflectionUtil.GetVersionSafeAssemblyQualifiedTypeName(bl));
                    }
                }
            }
        }

        /// <summary>
        /// 类中是否有方法定义了BLEventsEnabled
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        static bool HasBLMethodEventsDefined(Type t)
        {
            // Any() stops at the first enabled method found.
            return AllBLMethods(t).Any();
        }

        /// <summary>
        /// 获得BL中所有的业务方法[逻辑名/类型名]
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static IEnumerable<WordPair> GetBLMethods(string typeName)
        {
            // typeName is the name produced by GetBLInterfaces, turned back into a Type here.
            var type = Type.GetType(typeName);
            foreach (var m in AllBLMethods(type))
            {
                if (BLEventsEnabledAttribute.Enabled(m))
                {
                    // The key joins the resolved type's FullName, the method name and the
                    // parameter count. For example, method Save(a, b) on Ns.IOrder gives
                    // "Ns.IOrder.Save#2". Methods inherited from base interfaces still use the
                    // outer type's FullName.
                    yield return new WordPair(Forks.EnterpriseServices.LogicNameAttribute.GetLogicName(m), type.FullName + "." + m.Name + "#" + m.GetParameters().Length);
                }
            }
        }

        private static IEnumerable<Type> AllInterface(Type bl)
        {
            // Yields the given type first and then every interface it inherits; for an interface,
            // GetInterfaces returns its base interfaces.
            yield return bl;
            foreach (var item in bl.GetInterfaces())
            {
                yield return item;
            }
        }

        private static IEnumerable<MethodInfo> AllBLMethods(Type bl)
        {
            foreach (var type in AllInterface(bl))
            {
                // Checks that the given type and each inherited type is an interface.
                PCheck.IsTrue(type.IsInterface);
                // DeclaredOnly keeps each method to the interface that declares it; the walk in
                // AllInterface supplies inherited interfaces separately.
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (BLEventsEnabledAttribute.Enabled(method))
                    {
                        yield return method;
                    }
                }
            }
        }
        #endregion
    }
}
