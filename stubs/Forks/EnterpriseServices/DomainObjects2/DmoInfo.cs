// Stand-in for Forks.EnterpriseServices.DomainObjects2.DmoInfo: what the mapping attributes say about a class, read once.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Forks.Utils.Collections;
using Forks.Utils.TypeDescs;

namespace Forks.EnterpriseServices.DomainObjects2 {

    public enum DmoFieldKind {
        Normal,
        Reference,
        Detail
    }

    public interface IDmoFieldInfo {
        string Name { get; }
        TypeDesc FieldType { get; }
        DmoFieldKind Kind { get; }
        /// <summary>ReferenceToAttribute, OneToManyAttribute or DbColumnAttribute (or null) by Kind.</summary>
        Attribute FieldMapAttr { get; }
        object NullValue { get; }
        JoinAttribute[] GetJoinAttrs();
        object GetValue(object dmo);
        void SetValue(object dmo, object value);
    }

    internal sealed class DmoFieldInfo : IDmoFieldInfo {

        internal DmoFieldInfo(PropertyInfo property, DmoFieldKind kind, Attribute mapAttr, DbColumnAttribute column) {
            Property = property;
            Kind = kind;
            FieldMapAttr = mapAttr;
            Column = column ?? new DbColumnAttribute();
            Joins = (JoinAttribute[])property.GetCustomAttributes(typeof(JoinAttribute), true);
            if (!property.CanWrite) {
                // A read-only key is set through the field that its getter reads (ldfld).
                var il = property.GetGetMethod(true).GetMethodBody().GetILAsByteArray();
                int ldfld = Array.IndexOf(il, (byte)0x7B);
                mBacking = ldfld < 0 ? null : property.Module.ResolveField(BitConverter.ToInt32(il, ldfld + 1));
            }
        }

        private readonly FieldInfo mBacking;

        internal PropertyInfo Property { get; private set; }
        internal DbColumnAttribute Column { get; set; }
        internal JoinAttribute[] Joins { get; private set; }

        public string Name {
            get { return Property.Name; }
        }

        public Type Type {
            get { return Property.PropertyType; }
        }

        public TypeDesc FieldType {
            get { return TypeDesc.Get(Property.PropertyType); }
        }

        public DmoFieldKind Kind { get; private set; }
        public Attribute FieldMapAttr { get; private set; }

        public object NullValue {
            get { return null; }
        }

        public JoinAttribute[] GetJoinAttrs() {
            return (JoinAttribute[])Joins.Clone();
        }

        public object GetValue(object dmo) {
            return Property.GetValue(dmo, null);
        }

        public void SetValue(object dmo, object value) {
            if (Property.CanWrite) {
                Property.SetValue(dmo, DbValue.To(value, Type, true), null);
            } else if (mBacking != null) {
                mBacking.SetValue(dmo, DbValue.To(value, Type, true));
            }
        }

        public override string ToString() {
            return Name;
        }
    }

    internal sealed class FieldCollection<T> : IStringKeyedCollection<T> where T : IDmoFieldInfo {

        private readonly List<T> mList;
        private readonly Dictionary<string, T> mByName = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

        internal FieldCollection(IEnumerable<T> items) {
            mList = items.ToList();
            foreach (var item in mList) {
                mByName[item.Name] = item;
            }
        }

        public int Count {
            get { return mList.Count; }
        }

        public T this[string key] {
            get {
                T value;
                if (!mByName.TryGetValue(key, out value)) {
                    throw new KeyNotFoundException("field '" + key + "' not found");
                }
                return value;
            }
        }

        public T this[int index] {
            get { return mList[index]; }
        }

        public bool Contains(string key) {
            return mByName.ContainsKey(key);
        }

        public bool TryGetValue(string key, out T value) {
            return mByName.TryGetValue(key, out value);
        }

        public IEnumerator<T> GetEnumerator() {
            return mList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The mapping of a class: its table (MapToTable, else the last part of its assembly's name, '_', the class
    /// name), its columns (public read/write properties of simple types), keys, joined read-only columns and details.
    /// </summary>
    public sealed class DmoInfo {

        private static readonly ConcurrentDictionary<Type, DmoInfo> mInfos = new ConcurrentDictionary<Type, DmoInfo>();

        private DmoInfo(Type type) {
            Type = type;
            var table = (MapToTableAttribute)Attribute.GetCustomAttribute(type, typeof(MapToTableAttribute), true);
            var view = (MapToViewAttribute)Attribute.GetCustomAttribute(type, typeof(MapToViewAttribute), true);
            IsView = view != null;
            // Without MapToTable a class's table is "<Plugin>_<Class>" (009's SQL: MainSystem_UserMessage), and the
            // platform's own (Wpf.System) is the class name alone (003's SQL: PersistTask, QueueTaskLog).
            var prefix = type.Assembly.GetName().Name.Split('.').Last();
            MappedDBObject = table != null ? table.Name : view != null && view.Name != null ? view.Name
                : (prefix == "System" ? "" : prefix + "_") + type.Name;

            var classColumns = ((DBCColumnAttribute[])type.GetCustomAttributes(typeof(DBCColumnAttribute), true))
                .GroupBy(c => c.Name).ToDictionary(g => g.Key, g => g.First());
            var keys = ((KeyFieldAttribute[])type.GetCustomAttributes(typeof(KeyFieldAttribute), true))
                .GroupBy(k => k.Name).Select(g => g.First()).ToList();
            var fields = new List<DmoFieldInfo>();
            foreach (var property in Properties(type)) {
                if (property.IsDefined(typeof(NonDmoPropertyAttribute), true) || property.GetIndexParameters().Length > 0) {
                    continue;
                }
                var reference = (ReferenceToAttribute)Attribute.GetCustomAttribute(property, typeof(ReferenceToAttribute), true);
                var detail = (OneToManyAttribute)Attribute.GetCustomAttribute(property, typeof(OneToManyAttribute), true);
                DBCColumnAttribute classColumn;
                classColumns.TryGetValue(property.Name, out classColumn);
                var column = classColumn ?? (DbColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DbColumnAttribute), true);
                if (detail != null) {
                    fields.Add(new DmoFieldInfo(property, DmoFieldKind.Detail, detail, null));
                } else if (property.CanRead && (property.CanWrite || keys.Any(k => k.Name == property.Name)) && DbValue.IsSimple(property.PropertyType)) {
                    fields.Add(reference != null
                        ? new DmoFieldInfo(property, DmoFieldKind.Reference, reference, column)
                        : new DmoFieldInfo(property, DmoFieldKind.Normal, column, column));
                }
            }
            mFields = fields;
            Fields = new FieldCollection<IDmoFieldInfo>(fields.Cast<IDmoFieldInfo>());
            KeyAttributes = keys;
            KeyFields = keys.Select(k => Field(k.Name)).ToList();
            var generated = keys.FirstOrDefault(k => k.Generated);
            if (generated != null && keys.Count == 1) {
                // A Guid key is made by the session; any other generated key by the database, except that
                // KeyGenType.Guid on another type leaves the value to the caller.
                var field = Field(generated.Name);
                if (field.Type == typeof(Guid)) {
                    GuidKeyField = field;
                } else if (generated.KeyGenType != KeyGenType.Guid) {
                    IdentityField = field;
                }
            }
            RowVersionField = fields.FirstOrDefault(f => f.Kind == DmoFieldKind.Normal && f.Property.IsDefined(typeof(RowVersionAttribute), true));
        }

        private readonly List<DmoFieldInfo> mFields;

        public static DmoInfo Get(Type type) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }
            return mInfos.GetOrAdd(type, t => new DmoInfo(t));
        }

        public static DmoInfo Get(object dmo) {
            return Get(dmo.GetType());
        }

        internal Type Type { get; private set; }

        public TypeDesc DmoClass {
            get { return TypeDesc.Get(Type); }
        }

        /// <summary>The table (or view) name.</summary>
        public string MappedDBObject { get; private set; }

        public bool IsView { get; private set; }

        public IStringKeyedCollection<IDmoFieldInfo> Fields { get; private set; }

        internal IList<KeyFieldAttribute> KeyAttributes { get; private set; }
        internal IList<DmoFieldInfo> KeyFields { get; private set; }
        /// <summary>The single integer key that the database numbers, or null.</summary>
        internal DmoFieldInfo IdentityField { get; private set; }
        internal DmoFieldInfo GuidKeyField { get; private set; }
        internal DmoFieldInfo RowVersionField { get; private set; }

        internal IEnumerable<DmoFieldInfo> Columns {
            get { return mFields.Where(f => f.Kind == DmoFieldKind.Normal); }
        }

        internal IEnumerable<DmoFieldInfo> References {
            get { return mFields.Where(f => f.Kind == DmoFieldKind.Reference); }
        }

        internal IEnumerable<DmoFieldInfo> Details {
            get { return mFields.Where(f => f.Kind == DmoFieldKind.Detail); }
        }

        internal DmoFieldInfo Field(string name) {
            IDmoFieldInfo field;
            if (!Fields.TryGetValue(name, out field)) {
                throw new ArgumentException("class " + Type.FullName + " has no field '" + name + "'");
            }
            return (DmoFieldInfo)field;
        }

        internal DmoFieldInfo FindField(string name) {
            IDmoFieldInfo field;
            return Fields.TryGetValue(name, out field) ? (DmoFieldInfo)field : null;
        }

        /// <summary>Public instance properties, base class first, the most derived one of each name.</summary>
        private static IEnumerable<PropertyInfo> Properties(Type type) {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
                chain.Insert(0, t);
            }
            var seen = new Dictionary<string, int>();
            var result = new List<PropertyInfo>();
            foreach (var t in chain) {
                foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).OrderBy(p => p.MetadataToken)) {
                    int index;
                    if (seen.TryGetValue(p.Name, out index)) {
                        result[index] = p;
                    } else {
                        seen.Add(p.Name, result.Count);
                        result.Add(p);
                    }
                }
            }
            return result;
        }
    }

    /// <summary>The mapped classes of the loaded assemblies.</summary>
    internal static class DmoTypes {

        private static readonly object mLock = new object();
        private static int mAssemblyCount = -1;
        private static List<Type> mTypes = new List<Type>();

        internal static IList<Type> All() {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            lock (mLock) {
                if (assemblies.Length != mAssemblyCount) {
                    var types = new List<Type>();
                    foreach (var assembly in assemblies.Where(a => !a.IsDynamic)) {
                        Type[] found;
                        try {
                            found = assembly.GetTypes();
                        } catch (ReflectionTypeLoadException e) {
                            found = e.Types.Where(t => t != null).ToArray();
                        }
                        types.AddRange(found.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                            && (t.IsDefined(typeof(KeyFieldAttribute), true) || t.IsDefined(typeof(MapToTableAttribute), true)
                                || t.IsDefined(typeof(DmoTypeIDAttribute), false))));
                    }
                    mTypes = types;
                    mAssemblyCount = assemblies.Length;
                }
                return mTypes;
            }
        }
    }
}
