/*
 * Supplies the option lists for choice boxes: each public method takes a ChoiceBoxArgument and
 * lazily yields WordPair entries, with the display text first and the stored value second. The
 * entries come from database queries run in a Dmo session, from the loaded plugins, from
 * reflection over business-logic assemblies, or from a remote call. InputArgument narrows most
 * lists by substring, while CodeArgument sets their scope (a role schema, a plugin name or an
 * interface type). BLInterfaces and BLMethods form a chain: the value BLInterfaces yields is the
 * type name that BLMethods resolves. Because the methods are iterators, no query or call runs
 * until the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using FendaVan.WebControls2;
using System.Reflection;
using FendaVan.WebPluginFramework.Plugins;
using System;
using FendaVan.WebPluginFramework.Security;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
namespace FendaVan.WebPluginFramework
{
    static class ChoiceBoxDataSources
    {
        /// <summary>
        /// Kind keys for the choice boxes; of the methods here, only Systems checks its argument's
        /// Kind against one of them.
        /// </summary>
        public const string DK_Plugins = "Wpf_Modules";
        public const string DK_BLInterfaces = "Wpf_BlInterfaces";
        public const string DK_BLMethods = "Wpf_BLMethods";
        public const string DK_Users = "Wpf_Users";
        public const string DK_Systems = "Wpf_Systems";
        public const string DK_Groups = "Wpf_Groups";
        public const string DK_Plates = "Wpf_Plates";
        public const string DK_MemoInputs = "Wpf_MemoInputs";

        /// <summary>
        /// Name is selected before ID, so rd[0] is the display text and rd[1] the value. An empty
        /// input lists every plate, and an input of "ab" adds the condition Name LIKE "%ab%".
        /// </summary>
        public static IEnumerable<WordPair> Plates(ChoiceBoxArgument arg) {
            var dom = new DQueryDom(new JoinAlias(typeof(Plate)));
            dom.Columns.Add(DQSelectColumn.Field("Name"));
            dom.Columns.Add(DQSelectColumn.Field("ID"));
            dom.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));
            if (arg.InputArgument.Length > 0) {
                dom.Where.Conditions.Add(DQCondition.Like("Name", "%" + arg.InputArgument + "%"));
            }
            // The session is opened inside the iterator, so it stays open while the caller
            // enumerates and is disposed when enumeration ends or the enumerator is disposed.
            using (var session = Dmo.NewSession()) {
                var rd = session.ExecuteReader(dom);
                while (rd.Read()) {
                    yield return new WordPair(string.Format("{0}", rd[0]), string.Format("{0}", rd[1]));
                }
            }
        }

        /// <summary>
        /// CodeArgument is passed through unchanged, and the lookup is left entirely to
        /// MemoInputDataSource.
        /// </summary>
        public static IEnumerable<WordPair> MemoInputs(ChoiceBoxArgument arg) {
            return MemoInputDataSource.GetWords(arg.CodeArgument);
        }

        /// <summary>
        /// Lists users who are not stopped, excluding the accounts named internal and userAdmin.
        /// The list can be limited to one role schema and filtered by the input text.
        /// </summary>
        public static IEnumerable<WordPair> Users(ChoiceBoxArgument arg) {
            var dom = new DQueryDom(new JoinAlias(typeof(WpfUser)));
            dom.Columns.Add(DQSelectColumn.Field("ID"));
            dom.Columns.Add(DQSelectColumn.Field("Name"));
            dom.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
            dom.Where.Conditions.Add(DQCondition.EQ("Stopped", false));
            // Builds one Name-not-equal condition for each excluded name and joins them with And,
            // so a row must differ from both names.
            dom.Where.Conditions.Add(DQCondition.And(
                new[] { "internal", "userAdmin" }.Select(item =>
                DQExpression.InEQ(DQExpression.Field("Name"), DQExpression.ConstValue(item)))
                .ToArray()));

            if (!string.IsNullOrEmpty(arg.CodeArgument)) {
                dom.Where.Conditions.Add(DQCondition.EQ("RoleSchema", arg.CodeArgument));
            }
            // The input text matches either the Name or the Spell column, so a user can be found
            // by either one.
            if (arg.InputArgument.Length > 0) {
                dom.Where.Conditions.Add(DQCondition.Or(
                    DQCondition.Like("Name", "%" + arg.InputArgument + "%"),
                    DQCondition.Like("Spell", "%" + arg.InputArgument + "%")));
            }
            using (var session = Dmo.NewSession()) {
                var rd = session.ExecuteReader(dom);
                while (rd.Read()) {
                    // Here ID is column 0 and Name is column 1, the reverse of Plates, so the
                    // indexes are swapped to keep the display text first.
                    yield return new WordPair((string)rd[1], rd[0].ToString());
                }
            }
        }

        /// <summary>
        /// The condition reduces to an empty input or a display name containing the input, using
        /// case-sensitive Contains. The value is the plugin's Name.
        /// </summary>
        public static IEnumerable<WordPair> Modules(ChoiceBoxArgument arg) {
            foreach (var p in PluginManager.Current.Plugins) {
                var dispName = p.DisplayName;
                if (string.IsNullOrEmpty(arg.InputArgument) || (string.IsNullOrEmpty(arg.InputArgument) || dispName.Contains(arg.InputArgument))) {
                    yield return new WordPair(dispName, p.Name);
                }
            }
        }

        /// <summary>
        /// CodeArgument names a plugin, and an empty one yields nothing. Only interfaces marked
        /// with BusinessInterfaceAttribute in that plugin's business-logic assemblies that have at
        /// least one BL-events-enabled method are listed. The value is a version-safe
        /// assembly-qualified name, which BLMethods later passes to Type.GetType.
        /// </summary>
        public static IEnumerable<WordPair> BLInterfaces(ChoiceBoxArgument arg) {
            if (arg.CodeArgument.Length > 0) {
                var p = PluginManager.Current.FindByName(arg.CodeArgument);
                foreach (var asm in GetBLAssemblies(p)) {
                    foreach (var bl in
                        ReflectionUtil.GetMarkedInterfaces(asm, typeof(BusinessInterfaceAttribute), true)) {
                        if (HasBLMethodEventsDefined(bl)) {
                            var dispName = LogicNameAttribute.GetLogicName(bl);
                            if (string.IsNullOrEmpty(arg.InputArgument) || (string.IsNullOrEmpty(arg.InputArgument) || dispName.Contains(arg.InputArgument))) {
                                yield return new WordPair(dispName, ReflectionUtil.GetVersionSafeAssemblyQualifiedTypeName(bl));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when the interface or any interface it inherits declares at least one method with
        /// BL events enabled.
        /// </summary>
        private static bool HasBLMethodEventsDefined(Type t) {
            return AllBLMethods(t).Any();
        }

        private static IEnumerable<Assembly> GetBLAssemblies(Plugin p) {
            return p.GetAssembliesByType(AssemblyFileTypes.BusinessLogic);
        }

        /// <summary>
        /// A type name that cannot be resolved raises WpfException. Each value has the form
        /// FullName.Method#ParameterCount, so a method Save(a, b) on Ns.IOrder gives
        /// "Ns.IOrder.Save#2". Overloads are therefore told apart only by their number of
        /// parameters.
        /// </summary>
        public static IEnumerable<WordPair> BLMethods(ChoiceBoxArgument arg) {
            if (arg.CodeArgument.Length > 0) {
                var bl = Type.GetType(arg.CodeArgument);
                if (bl == null) {
                    throw new WpfException("Internal error: 4E581D61-A1AC-4db4-97EB-738CEAB0CD8C" + arg.CodeArgument);
                }
                foreach (var m in AllBLMethods(bl)) {
                    if (BLEventsEnabledAttribute.Enabled(m)) {
                        var dispName = LogicNameAttribute.GetLogicName(m);
                        if (string.IsNullOrEmpty(arg.InputArgument) || (string.IsNullOrEmpty(arg.InputArgument) || dispName.Contains(arg.InputArgument))) {
                            yield return new WordPair(dispName, bl.FullName + "." + m.Name + "#" + m.GetParameters().Length);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yields the type itself first and then every interface returned by GetInterfaces, which
        /// for an interface means its inherited interfaces.
        /// </summary>
        private static IEnumerable<Type> AllInterface(Type bl) {
            var t = bl;
            yield return t;
            foreach (var ot in bl.GetInterfaces()) {
                yield return ot;
            }
        }

        private static IEnumerable<MethodInfo> AllBLMethods(Type bl) {
            foreach (var inf in AllInterface(bl)) {
                // Every visited type must be an interface, so BLMethods needs an interface type
                // name.
                PCheck.IsTrue(inf.IsInterface);
                // DeclaredOnly reports each method only under the interface that declares it.
                foreach (var m in inf.GetMethods(BindingFlags.Public | BindingFlags.Instance
                    | BindingFlags.DeclaredOnly)) {
                    if (BLEventsEnabledAttribute.Enabled(m)) {
                        yield return m;
                    }
                }
            }
        }

        /// <summary>
        /// The remote call fills the DomainSpace with two parallel arrays, names and displayNames,
        /// which are paired by index. InputArgument is not used.
        /// </summary>
        public static IEnumerable<WordPair> Systems(ChoiceBoxArgument choiceBoxArgument) {
            PCheck.Assert(DK_Systems == choiceBoxArgument.Kind);
            var a = new DomainSpace();
            RemoteBL.Call("/MainSystem/Main/Systems/GetAll", a);
            var names = a.As<string[]>("names");
            var displayNames = a.As<string[]>("displayNames");

            for (int i = 0; i < names.Length; ++i) {
                yield return new WordPair(displayNames[i], names[i]);
            }
        }

        /// <summary>
        /// Lists groups, limited to a role schema when CodeArgument is given, with no text filter.
        /// ID is selected before Name, so rd[1] is the display text.
        /// </summary>
        public static IEnumerable<WordPair> Groups(ChoiceBoxArgument arg) {
            DQueryDom dom = new DQueryDom(new JoinAlias(typeof(Group)));
            if (!string.IsNullOrEmpty(arg.CodeArgument)) {
                dom.Where.Conditions.Add(DQCondition.EQ("RoleSchema", arg.CodeArgument));
            }
            dom.Columns.Add(DQSelectColumn.Field("ID"));
            dom.Columns.Add(DQSelectColumn.Field("Name"));
            dom.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
            using (var session = Dmo.NewSession()) {
                var rd = session.ExecuteReader(dom);
                while (rd.Read()) {
                    yield return new WordPair((string)rd[1], rd[0].ToString());
                }
            }
        }

    }
}
