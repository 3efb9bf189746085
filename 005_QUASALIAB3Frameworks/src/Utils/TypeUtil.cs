/*
 * Reflection helpers that work over the types in the plugin manager's loaded assemblies. The type
 * checks test whether a type is assignable to a framework interface or base class, and an
 * attribute exempts some types. These checks feed the BOInfo catalogue, which is built once on
 * first access to AllBOInfoList. The bill, cache-table, department-workflow and same-table lookups
 * reuse that catalogue, and each is also built lazily once. Because these Lazy caches never
 * refresh, assemblies added to the plugin manager after first access never reach the catalogue
 * lists, while CreateInterfaceInstances and GetDFClassTypes rescan the assemblies on every
 * enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;
using Forks.Utils;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.Utils
{

    public static class TypeUtil
    {
        /// <summary>
        /// 根据接口获取每一个实现了该接口的类型的实例。
        /// 在非动态加载模式中，类型可以是在BO, Services或Web程序集中，属于同一个应用的所有程序集。
        /// 在动态加载模式中，类型还可以从应用路径下的DLL文件中查找。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="types">类型的来源类型</param>
        /// <returns></returns>
        public static IEnumerable<T> CreateInterfaceInstances<T>(FendaVan.WebPluginFramework.Plugins.AssemblyFileTypes types)
        {
            Type t = Forks.Utils.Type<T>.V;

            // This is an iterator method: nothing is scanned until the caller enumerates, and each
            // enumeration scans again and creates fresh instances.
            foreach (var assembly in FendaVan.WebPluginFramework.PluginManager.Current.GetAssembliesByType(types))
            {
                var typeArray = assembly.GetTypes();

                foreach (Type type in typeArray)
                {
                    // IsAbstract is also true for interfaces and static classes, so these are
                    // skipped too. IsPublic is false for nested types even when they are declared
                    // public, so nested implementations are skipped as well.
                    if (type.IsAbstract) continue;
                    if (!type.IsPublic) continue;

                    if (t.IsAssignableFrom(type))
                    {
                        // The type needs a public parameterless constructor; otherwise Activator
                        // throws mid-enumeration and no further types are yielded.
                        yield return (T)Activator.CreateInstance(type);
                    }
                }
            }

        }

        /// <summary>
        /// 判断指定的类型是否为账套单据。
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsAccountingUnitBill(Type t)
        {
            // 某些情况下，账套单据需要当作普通业务实体来使用：如记账凭证。

            if (t.GetCustomAttributes(typeof(Attributes.AccountingUnitNotUsedBillAttribute), false).Any())
            {
                // The exemption attribute is read with inherit false, so it exempts only the type
                // that declares it. A subclass of an exempted bill that does not repeat the
                // attribute is still tested against IAccountingUnitBill.
                return false;
            }

            return Forks.Utils.Type<IAccountingUnitBill>.V.IsAssignableFrom(t);
        }

        /// <summary>
        /// 判断指定的类型是否为账套单据。
        /// </summary>
        /// <typeparam name="TDmo"></typeparam>
        /// <returns></returns>
        public static bool IsAccountingUnitBill<TDmo>()
        {
            return IsAccountingUnitBill(typeof(TDmo));
        }

        /// <summary>
        /// 检查指定的类型是否为账套所属对象。
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsWithinAccountingUnit(Type t)
        {
            return Forks.Utils.Type<IWithinAccountingUnit>.V.IsAssignableFrom(t);
        }

        /// <summary>
        /// 检查指定的类型是否为账套所属对象。
        /// </summary>
        /// <typeparam name="TDmo"></typeparam>
        /// <returns></returns>
        public static bool IsWithinAccountingUnit<TDmo>()
        {
            return IsWithinAccountingUnit(typeof(TDmo));
        }

        /// <summary>
        /// 检查指定的类型是否为部门(主体)所属对象。
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsWithinDomain(Type t)
        {
            return Forks.Utils.Type<BO.IWithinDomain>.V.IsAssignableFrom(t);
        }

        /// <summary>
        /// 检查指定的类型是否为部门(主体)所属对象。
        /// </summary>
        /// <typeparam name="TDmo"></typeparam>
        /// <returns></returns>
        public static bool IsWithinDomain<TDmo>()
        {
            return IsWithinDomain(typeof(TDmo));
        }

        /// <summary>
        /// 检查指定的类型是否为有逻辑号的树形基础资料。
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsTreeBaseInfo(Type t)
        {
            return Forks.Utils.Type<TreeBaseInfo>.V.IsAssignableFrom(t);
        }
        /// <summary>
        /// 检查指定的类型是否为基础资料。
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool IsBaseInfo(Type t)
        {
            return Forks.Utils.Type<BaseInfo>.V.IsAssignableFrom(t);
        }

        /// <summary>
        /// True when t is IOrganizationLimit or implements it, using the same assignability test as
        /// the checks above.
        /// </summary>
        public static bool IsOrganizationLimit(Type t)
        {
            return Forks.Utils.Type<IOrganizationLimit>.V.IsAssignableFrom(t);
        }


        /// <summary>
        /// 检查指定的类型是否为有编号的基础资料。
        /// 不一定必须为树形数据结构。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsWithCodeBaseInfo(Type type)
        {
            return Forks.Utils.Type<IWithCodeBaseInfo>.V.IsAssignableFrom(type);
        }

        /// <summary>
        /// 检查指定的类型是否为部门工作流单据。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsDepartmentWorkFlowBill(Type type)
        {
            return typeof(DepartmentWorkFlowBill).IsAssignableFrom(type);
        }

        /// <summary>
        /// 获取DMO对象的简单描述，用于日志记录等场合
        /// </summary>
        /// <param name="dmo"></param>
        /// <returns></returns>
        public static string GetDmoDescription(object dmo)
        {
            // The result is the logic name, followed by the quoted Name for a BaseInfo or by "No."
            // and the ID for a Base. For example, logic name Item with Name Bolt gives Item'Bolt',
            // and a Base with ID 7 gives ItemNo.7 with no separator. Other objects give the logic
            // name alone. dmo must not be null, since GetType is called on it.
            StringBuilder result = new StringBuilder();
            result.Append(DFInfo.Get(dmo.GetType()).LogicName);

            // BaseInfo is tested first, so an object that matches both casts is described by name
            // rather than by ID.
            BaseInfo baseInfo = dmo as BaseInfo;
            if (baseInfo != null)
            {
                result.Append("'");
                result.Append(baseInfo.Name);
                result.Append("'");
            }
            else
            {
                Base baseDmo = dmo as Base;
                if (baseDmo != null)
                {
                    result.Append("No.");
                    result.Append(baseDmo.ID);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Finds every DF class property that points at dmo's type, meaning one with a
        /// [ReferenceTo] naming that type and a [Join] whose other side is ID. Each hit is recorded
        /// as the declaring entity type with the join's self property as the foreign key, with
        /// duplicates removed.
        /// </summary>
        public static List<ReferenceToInfo> GetEntityReferenceInfos<T>(T dmo)
        {
            List<ReferenceToInfo> result = new List<ReferenceToInfo>();

            Type dmoType = dmo.GetType();

            foreach (Type type in GetDFClassTypes(dmoType))
            {
                // DFClass is looked up with inherit true, so a subclass of a DF class qualifies.
                // Abstract classes and ICreateView types are dropped.
                if (type.GetCustomAttributes(typeof(DFClassAttribute), true).Length == 0) continue;
                if (type.IsAbstract) continue;

                if (typeof(FendaVan.WebPluginFramework.ICreateView).IsAssignableFrom(type))
                    continue;

                foreach (PropertyInfo prop in type.GetProperties())
                {
                    // 从[ReferenceTo]中获得
                    object[] attrs = prop.GetCustomAttributes(typeof(Forks.EnterpriseServices.DomainObjects2.ReferenceToAttribute), true);
                    // A property with no [ReferenceTo] attribute, or with several, is skipped.
                    if (attrs.Length != 1) continue;

                    Forks.EnterpriseServices.DomainObjects2.ReferenceToAttribute referenceToAttr =
                        (Forks.EnterpriseServices.DomainObjects2.ReferenceToAttribute)attrs[0];

                    // The referenced class is matched by full name rather than by Type identity.
                    if (referenceToAttr.RefDmoClass.FullName != dmoType.FullName) continue;

                    // 从[Join]中获得
                    Forks.EnterpriseServices.DomainObjects2.JoinAttribute join =
                        (Forks.EnterpriseServices.DomainObjects2.JoinAttribute)prop.GetCustomAttributes(typeof(Forks.EnterpriseServices.DomainObjects2.JoinAttribute), true)[0];
                    // The [0] index above requires every property that passed the ReferenceTo
                    // check to also carry [Join]. Only joins to the referenced ID count: a
                    // CustomerID property joined to ID is kept, while one joined to Code is not.
                    if (join.OtherProperty != "ID") continue;

                    // GetProperties includes inherited public properties, so a property declared
                    // on a base class is reported again for each concrete subclass, each with its
                    // own EntityType.
                    AddReferenceToInfoList(result, new ReferenceToInfo(type, join.SelfProperty));
                }
            }

            return result;
        }

        public static IEnumerable<Type> GetDFClassTypes()
        {
            // A null argument adds no extra assembly, so only the BO assemblies are scanned.
            return GetDFClassTypes(null);
        }
        public static IEnumerable<Assembly> GetBoAssemblies()
        {
            return FendaVan.WebPluginFramework.PluginManager.Current.GetAssembliesByType(
                FendaVan.WebPluginFramework.Plugins.AssemblyFileTypes.BO
                );
        }
        public static IEnumerable<Assembly> GetWebAssemblies()
        {
            return FendaVan.WebPluginFramework.PluginManager.Current.GetAssembliesByType(
                FendaVan.WebPluginFramework.Plugins.AssemblyFileTypes.Web
                );
        }
        public static IEnumerable<Type> GetDFClassTypes(Type dmoType)
        {
            // dmoType's assembly goes first, so its types are yielded before those of the BO
            // assemblies. The Contains check stops an assembly that is in both places from being
            // scanned twice.
            List<Assembly> asmList = new List<Assembly>();
            if (dmoType != null) asmList.Add(dmoType.Assembly);
            foreach (Assembly asm in GetBoAssemblies())
            {
                if (!asmList.Contains(asm))
                {
                    asmList.Add(asm);
                }
            }

            foreach (Assembly asm in asmList)
            {
                Type[] types = asm.GetTypes();

                foreach (Type type in types)
                {
                    if (FendaVan.WebPluginFramework.BOClassAttribute.IsBo(type))
                    {
                        yield return type;
                    }
                }
            }
        }
        /// <summary>
        /// A linear scan drops any pair whose entity type and foreign key match an existing entry,
        /// so the first one found wins.
        /// </summary>
        private static void AddReferenceToInfoList(List<ReferenceToInfo> list, ReferenceToInfo info)
        {
            foreach (ReferenceToInfo item in list)
            {
                if (item.EntityType == info.EntityType && item.ForeignKey == info.ForeignKey)
                    return;
            }
            list.Add(info);
        }

        /// <summary>
        /// Returns an empty string when the assembly has no prefix attribute, which leaves logic
        /// names unchanged.
        /// </summary>
        private static string GetAssemblyPrefix(Assembly asm)
        {
            Attributes.AssemlbyDmoPromptNamePrefixAttribute assemblyAttribute =
            Forks.Utils.ReflectionUtil.EGetAttribute<Attributes.AssemlbyDmoPromptNamePrefixAttribute>(asm);
            if (assemblyAttribute == null)
            {
                return string.Empty;
            }
            else
            {
                return assemblyAttribute.Prefix;
            }
        }

        /// <summary>
        /// This Lazy uses the default thread-safe mode. The factory runs once, on first use of
        /// AllBOInfoList or of a list derived from it, and the result is never rebuilt.
        /// </summary>
        private static Lazy<List<BOInfo>> mAllBOInfoList = new Lazy<List<BOInfo>>(
            ()=>
        {
            List<BOInfo> result = new List<BOInfo>();

            foreach (Assembly assembly in FendaVan.WebPluginFramework.PluginManager.Current.GetAssembliesByType(
                FendaVan.WebPluginFramework.Plugins.AssemblyFileTypes.BO))
            {
                string prefix = GetAssemblyPrefix(assembly);

                foreach (Type type in assembly.GetTypes())
                {
                    if (type.IsAbstract) continue;
                    if (!FendaVan.WebPluginFramework.BOClassAttribute.IsBo(type)) continue;
                    if (type.IsDefined(typeof(Forks.EnterpriseServices.DomainObjects2.MapToViewAttribute), false)) continue; //去除映射到视图中的东西, 如用于隐含保存的“单据只读扩展数据接口对象”。

                    BOInfo boInfo = new BOInfo();

                    boInfo.Type = type;
                    boInfo.LogicName = Forks.EnterpriseServices.LogicNameAttribute.GetLogicName(type);
                    // For example, prefix Sales- and logic name Order give Sales-Order. The pinyin
                    // below is computed from the prefixed name.
                    if (!string.IsNullOrEmpty(prefix))
                    {
                        boInfo.LogicName = prefix + boInfo.LogicName;
                    }
                    boInfo.MappedDBObject = Forks.EnterpriseServices.DomainObjects2.DmoInfo.Get(type).MappedDBObject;
                    boInfo.LogicNameSpell = Forks.Utils.Converter.GetPinYin(boInfo.LogicName);
                    boInfo.TypeName = type.Name;

                    // These attribute flags use inherit false, so they reflect only attributes
                    // declared directly on the type.
                    boInfo.HasEditUrl = type.GetCustomAttributes(typeof(Attributes.EditUrlAttribute), false).Any();
                    boInfo.HasListUrl = type.GetCustomAttributes(typeof(Attributes.ListUrlAttribute), false).Any();
                    boInfo.EnableBusinessCaseMaster = type.GetCustomAttributes(typeof(Attributes.BusinessCaseMasterBOAttribute), false).Any();
                    boInfo.EnableBusinessCaseSlave = type.GetCustomAttributes(typeof(Attributes.BusinessCaseSlaveBOAttribute), false).Any();

                    short typeID;
                    // TypeID stays unset when the type declares no ID; GetSameTableDmoTypeIDList
                    // filters such entries out by HasValue.
                    if (Forks.EnterpriseServices.DomainObjects2.DmoTypeIDAttribute.TryGetID(type, out typeID))
                    {
                        boInfo.TypeID = typeID;
                    }

                    boInfo.IsAccountingUnitBill = IsAccountingUnitBill(type);
                    boInfo.AccountingUnitBill_TimeField = DmoUtil.GetBillTimeField(type);

                    boInfo.IsCacheTable = type.GetCustomAttributes(typeof(CacheTables.CacheTableAttribute), false).Any();

                    result.Add(boInfo);

                }
            }

            return result;
        });

        public static IEnumerable<BOInfo> AllBOInfoList
        {
            // The first access triggers the full scan of the BO assemblies.
            get { return mAllBOInfoList.Value; }
        }

        public static IEnumerable<BOInfo> SearchBOInfoList(IEnumerable<BOInfo> boInfoList, string searchKey, Func<BOInfo, string, bool> filter = null)
        {
            // Evaluation is deferred, so the filter runs only as the result is enumerated. A null
            // filter falls back to BOInfo.DefaultFilter for every item.
            return boInfoList.Where(item => (filter ?? BOInfo.DefaultFilter)(item, searchKey));
        }

        /// <summary>
        /// Groups the catalogue by MappedDBObject, so several BO types stored in one database
        /// object share one list, kept in catalogue order.
        /// </summary>
        private static Lazy<Dictionary<string, List<BOInfo>>> mPhyTableRelatedBOList = new Lazy<Dictionary<string, List<BOInfo>>>(() =>
            {
                Dictionary<string, List<BOInfo>> result = new Dictionary<string, List<BOInfo>>();

                foreach (var boInfo in mAllBOInfoList.Value)
                {
                    List<BOInfo> list;

                    if (result.TryGetValue(boInfo.MappedDBObject, out list))
                    {
                        list.Add(boInfo);
                    }
                    else
                    {
                        list = new List<BOInfo>(1);
                        list.Add(boInfo);
                        result.Add(boInfo.MappedDBObject, list);
                    }
                }

                return result;
            });

        /// <summary>
        /// For example, if types 10 and 11 both map to the same table, passing either one returns
        /// both IDs, including the one passed in. The dictionary indexer throws
        /// KeyNotFoundException when no catalogue type maps to the resolved type's database object.
        /// </summary>
        public static List<short> GetSameTableDmoTypeIDList(short dmoTypeID)
        {
            var type = Forks.EnterpriseServices.DomainObjects2.DmoTypeIDAttribute.ResolveID(dmoTypeID);
            var dbObj = Forks.EnterpriseServices.DomainObjects2.DmoInfo.Get(type).MappedDBObject;

            return mPhyTableRelatedBOList.Value[dbObj]
                .Where(item => item.TypeID.HasValue)
                .Select(item => item.TypeID.Value)
                .ToList();
        }

        /// <summary>
        /// This list is derived from AllBOInfoList, so forcing it also builds the full catalogue.
        /// </summary>
        private static Lazy<List<BOInfo>> mAllBillBOInfoList = new Lazy<List<BOInfo>>(() =>
            {
                return AllBOInfoList.Where(item => typeof(BO.Bill).IsAssignableFrom(item.Type)).ToList();
            });

        public static List<BOInfo> AllBillBOInfoList
        {
            get { return mAllBillBOInfoList.Value; }
        }

        private static Lazy<List<BOInfo>> mCacheTableBOInfoList = new Lazy<List<BOInfo>>(() =>
            {
                return AllBOInfoList.Where(item => item.IsCacheTable).ToList();
            });

        public static List<BOInfo> CacheTableBOInfoList
        {
            get { return mCacheTableBOInfoList.Value; }
        }

        /// <summary>
        /// The list is drawn from the bill list, so a type must be assignable to both Bill and
        /// DepartmentWorkFlowBill to be included.
        /// </summary>
        private static Lazy<List<BOInfo>> mAllDepartmentWorkFlowBillBOInfoList = new Lazy<List<BOInfo>>(() =>
            {
                List<BOInfo> list = new List<BOInfo>();
                foreach (var item in TypeUtil.AllBillBOInfoList)
                {
                    if (!IsDepartmentWorkFlowBill(item.Type)) continue;
                    list.Add(item);
                }
                return list;
            });

        public static IEnumerable<BOInfo> AllDepartmentWorkFlowBillBOInfoList
        {
            get { return mAllDepartmentWorkFlowBillBOInfoList.Value; }
        }



        public static bool HasAttribute(Type type, Type attributeType)
        {
            // Uses inherit true, unlike the catalogue flags, so attributes declared on base
            // classes also count.
            return type.GetCustomAttributes(attributeType, true).Length > 0;
        }

        public static bool HasAttribute<TAttribute>(Type type)
            where TAttribute : Attribute
        {
            return HasAttribute(type, typeof(TAttribute));
        }

        public static string GetLogicNameByTypeID(short typeID)
        {
            return Forks.EnterpriseServices.DataForm.DFInfo.Get(Forks.EnterpriseServices.DomainObjects2.DmoTypeIDAttribute.ResolveID(typeID)).LogicName;
        }

        public static string GetGlobalEditUrl(short typeID, long dmoID)
        {
            // Without an EditUrl attribute the result is an empty string. Otherwise the DMO ID is
            // added as the ID parameter before the URL is made global.
            string url = GetDmoTypeIDEditUrl(typeID);
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            else
            {
                url = FendaVan.WebControls2.AspUtil.AddParamToUrl(url, "ID", dmoID.ToString());
                return FendaVan.WebPluginFramework.WpfPageUrl.ToGlobal(url);
            }
        }

        /// <summary>
        /// Follows the same steps as the type-ID overload but starts from the type directly.
        /// </summary>
        public static string GetGlobalEditUrl(Type type, long dmoID)
        {
            string url = GetDmoTypeEditUrl(type);
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }
            else
            {
                url = FendaVan.WebControls2.AspUtil.AddParamToUrl(url, "ID", dmoID.ToString());
                return FendaVan.WebPluginFramework.WpfPageUrl.ToGlobal(url);
            }
        }

        private static string GetDmoTypeIDEditUrl(short typeID)
        {
            Type type = Forks.EnterpriseServices.DomainObjects2.DmoTypeIDAttribute.ResolveID(typeID);
            return GetDmoTypeEditUrl(type);
        }

        private static string GetDmoTypeEditUrl(Type type)
        {
            // Uses inherit false, and when several EditUrl attributes exist only the first is
            // used.
            object[] attrs = type.GetCustomAttributes(typeof(Attributes.EditUrlAttribute), false);
            if (attrs.Length == 0)
            {
                return string.Empty;
            }
            else
            {
                return ((Attributes.EditUrlAttribute)attrs[0]).Url;
            }
        }

        /// <summary>
        /// 获取指定类型的单据类型ID。如果无法获取，返回为null
        /// </summary>
        /// <typeparam name="TDmo"></typeparam>
        /// <returns></returns>
        public static short? GetNullableDmoTypeID<TDmo>()
        {
            short typeID;
            // Returns null rather than throwing when the type declares no ID.
            if (Forks.EnterpriseServices.DomainObjects2.DmoTypeIDAttribute.TryGetID(typeof(TDmo), out typeID))
            {
                return typeID;
            }

            return null;
        }

        /// <summary>
        /// Caches the ID field definition from BO.Base's DF info; it is read only once.
        /// </summary>
        private static Lazy<IDFField> mInt64DFField = new Lazy<IDFField>(() =>
        {
            return DFInfo.Get(typeof(BO.Base)).Fields["ID"];
        });

        public static IDFField Int64DFField
        {
            get { return mInt64DFField.Value; }
        }
    }
}
