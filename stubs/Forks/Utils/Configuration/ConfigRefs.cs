// Stand-in for the Forks configuration center, its items and their typed references (Forks.Utils.Configuration).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Forks.EnterpriseServices.DFXaml2;
using System.Reflection;
using System.Runtime.Serialization;

namespace Forks.Utils.Configuration {

    /// <summary>An item's type: its element's kind, IList or IDictionary of it; an item's own type also carries HasValue.</summary>
    [Flags]
    public enum ItemDataType {
        HasValue = 1,
        Bool = 2,
        Int = 4,
        Decimal = 8,
        String = 16,
        DateTime = 32,
        IList = 64,
        IDictionary = 128,
        BoolList = Bool | IList,
        IntList = Int | IList,
        DecimalList = Decimal | IList,
        StringList = String | IList,
        DateTimeList = DateTime | IList,
        BoolHash = Bool | IDictionary,
        IntHash = Int | IDictionary,
        DecimalHash = Decimal | IDictionary,
        StringHash = String | IDictionary,
        DateTimeHash = DateTime | IDictionary
    }

    public static class ItemDataTypeUtil {

        /// <summary>bool, int, decimal, string or DateTime; an IList&lt;T&gt; or IDictionary&lt;string, T&gt; of one of them.</summary>
        public static ItemDataType ToItemDataType(Type type) {
            if (type.IsGenericType) {
                var args = type.GetGenericArguments();
                return ToItemDataType(args[args.Length - 1]) | (type.GetGenericTypeDefinition() == typeof(IList<>) ? ItemDataType.IList : ItemDataType.IDictionary);
            }
            var scalars = new[] { typeof(bool), typeof(int), typeof(decimal), typeof(string), typeof(DateTime) };
            var index = Array.IndexOf(scalars, type);
            if (index < 0) throw new ArgumentException("no configuration item type for " + type);
            return (ItemDataType)(2 << index) | ItemDataType.HasValue;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ConfigurationEnabledAttribute : Attribute { }

    /// <summary>SwitchedVarName: the item's value differs by this variable (e.g. DomainID).</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ConfigurationItemAttribute : Attribute {
        public Type EnumType { get; set; }
        public string SwitchedVarName { get; set; }
    }

    public abstract class BaseConfigurationItem {

        public string Name { get; protected set; }
        public string LogicName { get; protected set; }
        public ItemDataType DataType { get; protected set; }
        public object Value { get; set; }
        public IEnumerable<IMetadata> Metadatas { get; protected set; }
        /// <summary>The enum whose values an int item chooses from, or null.</summary>
        public Type SupposeToChoose { get; protected internal set; }
    }

    /// <summary>An item that takes its value per domain (Config DomainID).</summary>
    public class SwitchedConfigurationItem : BaseConfigurationItem { }

    /// <summary>The values of the *Hash configuration items.</summary>
    public class BoolHashtable : Dictionary<string, bool> { }
    public class IntHashtable : Dictionary<string, int> { }
    public class DecimalHashtable : Dictionary<string, decimal> { }
    public class StringHashtable : Dictionary<string, string> { }
    public class DateTimeHashtable : Dictionary<string, DateTime> { }

    public class ConfigurationItem : BaseConfigurationItem {

        public ConfigurationItem(string name, ItemDataType dataType, object value, string logicName, IEnumerable<IMetadata> metadatas) {
            Name = name;
            DataType = dataType;
            Value = value;
            LogicName = logicName;
            Metadatas = metadatas;
        }
    }

    /// <summary>The process's configuration items by name; Changed is raised when a caller says so.</summary>
    public sealed class ConfigurationCenter : IEnumerable<BaseConfigurationItem> {

        private readonly Dictionary<string, BaseConfigurationItem> mItems = new Dictionary<string, BaseConfigurationItem>();
        private readonly Dictionary<string, object> mLoaded = new Dictionary<string, object>();

        public static ConfigurationCenter Default { get; } = new ConfigurationCenter();

        public event Action Changed;

        public BaseConfigurationItem this[string name] {
            get { return mItems[name]; }
        }

        /// <summary>Adds an item; replace allows an item of the same name to be replaced.</summary>
        public void Add(BaseConfigurationItem item, bool replace) {
            lock (mItems) {
                if (!replace && mItems.ContainsKey(item.Name)) throw new ArgumentException("configuration item '" + item.Name + "' already defined");
                mItems[item.Name] = Loaded(item);
            }
        }

        /// <summary>The item of that name, added from create when there is none.</summary>
        internal BaseConfigurationItem GetOrAdd(string name, Func<BaseConfigurationItem> create) {
            lock (mItems) {
                BaseConfigurationItem item;
                if (!mItems.TryGetValue(name, out item)) mItems.Add(name, item = Loaded(create()));
                return item;
            }
        }

        /// <summary>The item, with the value the parameters file gave its name before it was defined.</summary>
        private BaseConfigurationItem Loaded(BaseConfigurationItem item) {
            object value;
            if (mLoaded.TryGetValue(item.Name, out value)) {
                item.Value = value;
                mLoaded.Remove(item.Name);
            }
            return item;
        }

        /// <summary>Sets the items' values from a file that Save wrote (none when it is missing); values of names not yet defined wait for them.</summary>
        public void Load(string file) {
            if (!File.Exists(file)) return;
            lock (mItems) {
                foreach (DictionaryEntry entry in (IDictionary)DFXamlUtil.Load(File.OpenRead(file))) {
                    mLoaded[(string)entry.Key] = entry.Value;
                    BaseConfigurationItem item;
                    if (mItems.TryGetValue((string)entry.Key, out item)) Loaded(item);
                }
            }
        }

        /// <summary>Writes the values that the items have (not their defaults) as DFXaml.</summary>
        public void Save(string file) {
            var values = new Hashtable();
            lock (mItems) {
                foreach (var item in mItems.Values.Where(i => i.Value != null)) values[item.Name] = item.Value;
            }
            File.WriteAllText(file, DFXamlUtil.WriteXaml(values));
        }

        public void RaiseChanged() {
            var changed = Changed;
            if (changed != null) changed();
        }

        public IEnumerator<BaseConfigurationItem> GetEnumerator() {
            return mItems.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    public static class ConfigurationUtil {

        /// <summary>
        /// Binds each configuration reference that a public property of obj (typed as one) holds to the item "Type.Property" of the
        /// default center, which gets the property's logic name and its metadata attributes when it is not there yet; the
        /// item has no value of its own until one is set (the reference then gives its default).
        /// </summary>
        public static void Fill(object obj) {
            var type = obj.GetType();
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                var reference = property.GetIndexParameters().Length == 0 && typeof(IConfigRef).IsAssignableFrom(property.PropertyType) ? property.GetValue(obj, null) as IConfigRef : null;
                if (reference != null) reference.Bind(type.FullName + "." + property.Name, property);
            }
        }

        /// <summary>
        /// Adds the items a [ConfigurationEnabled] class declares to the center: its public properties typed as a
        /// configuration reference, bound as <see cref="Fill"/> binds them, with the default value that a new object of the
        /// class holds (none when it holds no reference or cannot be made).
        /// </summary>
        public static void Register(Type type) {
            object obj = null;
            try {
                obj = Activator.CreateInstance(type, true);
            } catch (MemberAccessException) {
            } catch (TargetInvocationException) {
            }
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if (property.GetIndexParameters().Length > 0 || !typeof(IConfigRef).IsAssignableFrom(property.PropertyType)) continue;
                var reference = (obj == null ? null : property.GetValue(obj, null) as IConfigRef)
                    ?? (IConfigRef)FormatterServices.GetUninitializedObject(property.PropertyType);
                reference.Bind(type.FullName + "." + property.Name, property);
            }
        }
    }

    internal interface IConfigRef {
        void Bind(string name, PropertyInfo property);
    }

    /// <summary>A reference to a configuration item, with its default value; serializable (a page keeps the objects that hold one in its view state), it finds its item again by name.</summary>
    [Serializable]
    public abstract class ConfigRef<T> : IConfigRef {

        [NonSerialized]
        private BaseConfigurationItem mItem;
        private string mName;

        protected ConfigRef(T defaultValue) {
            DefaultValue = defaultValue;
        }

        public T DefaultValue { get; private set; }

        /// <summary>The bound item's value, or the default value while it has none or the reference is not bound.</summary>
        public T Value {
            get {
                if (mItem == null && mName != null) mItem = ConfigurationCenter.Default[mName];
                return mItem != null && mItem.Value != null ? (T)mItem.Value : DefaultValue;
            }
        }

        public override string ToString() {
            return Convert.ToString(Value);
        }

        void IConfigRef.Bind(string name, PropertyInfo property) {
            mName = name;
            var enumType = property.GetCustomAttributes(true).OfType<ConfigurationItemAttribute>().Select(a => a.EnumType).FirstOrDefault();
            mItem = ConfigurationCenter.Default.GetOrAdd(name, () => new ConfigurationItem(name, ItemDataTypeUtil.ToItemDataType(typeof(T)), null,
                Forks.EnterpriseServices.LogicNameAttribute.GetLogicName(property), property.GetCustomAttributes(true).OfType<IMetadata>().ToList()) { SupposeToChoose = enumType });
        }
    }

    [Serializable] public class BoolConfigRef : ConfigRef<bool> {
        public BoolConfigRef(bool value) : base(value) { }
        public static implicit operator BoolConfigRef(bool value) { return new BoolConfigRef(value); }
        public static implicit operator bool(BoolConfigRef reference) { return reference.Value; }
    }
    [Serializable] public class IntConfigRef : ConfigRef<int> {
        public IntConfigRef(int value) : base(value) { }
        public static implicit operator IntConfigRef(int value) { return new IntConfigRef(value); }
        public static implicit operator int(IntConfigRef reference) { return reference.Value; }
    }
    [Serializable] public class DecimalConfigRef : ConfigRef<decimal> { public DecimalConfigRef(decimal value) : base(value) { } }
    [Serializable] public class StringConfigRef : ConfigRef<string> {
        public StringConfigRef(string value) : base(value) { }
        public static implicit operator StringConfigRef(string value) { return new StringConfigRef(value); }
        public static implicit operator string(StringConfigRef reference) { return reference.Value; }
    }
    [Serializable] public class DateTimeConfigRef : ConfigRef<DateTime> { public DateTimeConfigRef(DateTime value) : base(value) { } }
    [Serializable] public class BoolListConfigRef : ConfigRef<IList<bool>> { public BoolListConfigRef(IList<bool> value) : base(value) { } }
    [Serializable] public class IntListConfigRef : ConfigRef<IList<int>> { public IntListConfigRef() : base(new List<int>()) { } public IntListConfigRef(IList<int> value) : base(value) { } public IntListConfigRef(IEnumerable<int> value) : base(new List<int>(value)) { } }
    [Serializable] public class DecimalListConfigRef : ConfigRef<IList<decimal>> { public DecimalListConfigRef(IList<decimal> value) : base(value) { } }
    [Serializable] public class StringListConfigRef : ConfigRef<IList<string>> { public StringListConfigRef() : base(null) { } public StringListConfigRef(IList<string> value) : base(value) { } }
    [Serializable] public class DateTimeListConfigRef : ConfigRef<IList<DateTime>> { public DateTimeListConfigRef(IList<DateTime> value) : base(value) { } }
    [Serializable] public class BoolHashtableConfigRef : ConfigRef<IDictionary<string, bool>> { public BoolHashtableConfigRef(IDictionary<string, bool> value) : base(value) { } }
    [Serializable] public class IntHashtableConfigRef : ConfigRef<IDictionary<string, int>> { public IntHashtableConfigRef(IDictionary<string, int> value) : base(value) { } }
    [Serializable] public class DecimalHashtableConfigRef : ConfigRef<IDictionary<string, decimal>> { public DecimalHashtableConfigRef(IDictionary<string, decimal> value) : base(value) { } }
    [Serializable] public class StringHashtableConfigRef : ConfigRef<IDictionary<string, string>> { public StringHashtableConfigRef(IDictionary<string, string> value) : base(value) { } }
    [Serializable] public class DateTimeHashtableConfigRef : ConfigRef<IDictionary<string, DateTime>> { public DateTimeHashtableConfigRef(IDictionary<string, DateTime> value) : base(value) { } }
}
