// Stand-in for the Forks configuration center, its items and their typed references (Forks.Utils.Configuration).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace Forks.Utils.Configuration {

    [Flags]
    public enum ItemDataType {
        HasValue = 1,
        Bool = 2 | HasValue,
        Int = 4 | HasValue,
        Decimal = 8 | HasValue,
        String = 16 | HasValue,
        DateTime = 32 | HasValue,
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

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class ConfigurationItemAttribute : Attribute {
        public Type EnumType { get; set; }
    }

    public abstract class BaseConfigurationItem {

        public string Name { get; protected set; }
        public string LogicName { get; protected set; }
        public ItemDataType DataType { get; protected set; }
        public object Value { get; set; }
        public IEnumerable<IMetadata> Metadatas { get; protected set; }
        /// <summary>The enum whose values an int item chooses from, or null.</summary>
        public Type SupposeToChoose { get; protected set; }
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

        public static ConfigurationCenter Default { get; } = new ConfigurationCenter();

        public event Action Changed;

        public BaseConfigurationItem this[string name] {
            get { return mItems[name]; }
        }

        /// <summary>Adds an item; replace allows an item of the same name to be replaced.</summary>
        public void Add(BaseConfigurationItem item, bool replace) {
            lock (mItems) {
                if (!replace && mItems.ContainsKey(item.Name)) throw new ArgumentException("configuration item '" + item.Name + "' already defined");
                mItems[item.Name] = item;
            }
        }

        /// <summary>The item of that name, added from create when there is none.</summary>
        internal BaseConfigurationItem GetOrAdd(string name, Func<BaseConfigurationItem> create) {
            lock (mItems) {
                BaseConfigurationItem item;
                if (!mItems.TryGetValue(name, out item)) mItems.Add(name, item = create());
                return item;
            }
        }

        /// <summary>
        /// Sets the values of defined items from a UTF-8 text file of lines "Name=value" (blank lines and lines starting
        /// with # are skipped): a value as invariant text (a date as yyyy-MM-ddTHH:mm:ss), a list or dictionary as JSON.
        /// A missing file sets nothing.
        /// </summary>
        public void Load(string file) {
            if (!File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file, Encoding.UTF8).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#"))) {
                var i = line.IndexOf('=');
                if (i < 0) throw new FormatException(file + ": no '=' in '" + line + "'");
                var item = this[line.Substring(0, i).Trim()];
                var text = line.Substring(i + 1).Trim();
                var kind = Array.IndexOf(mScalarKinds, item.DataType & ~(ItemDataType.IList | ItemDataType.IDictionary));
                item.Value = (item.DataType & ItemDataType.IList) != 0 ? JsonConvert.DeserializeObject(text, typeof(List<>).MakeGenericType(mScalars[kind]))
                    : (item.DataType & ItemDataType.IDictionary) != 0 ? JsonConvert.DeserializeObject(text, mHashtables[kind])
                    : Convert.ChangeType(text, mScalars[kind], CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Writes the items that have a value, by name, as Load reads them.</summary>
        public void Save(string file) {
            File.WriteAllLines(file, mItems.Values.Where(item => item.Value != null).OrderBy(item => item.Name, StringComparer.Ordinal)
                .Select(item => item.Name + "=" + ((item.DataType & (ItemDataType.IList | ItemDataType.IDictionary)) != 0 ? JsonConvert.SerializeObject(item.Value)
                    : item.Value is DateTime ? ((DateTime)item.Value).ToString("s") : Convert.ToString(item.Value, CultureInfo.InvariantCulture))), Encoding.UTF8);
        }

        private static readonly ItemDataType[] mScalarKinds = { ItemDataType.Bool, ItemDataType.Int, ItemDataType.Decimal, ItemDataType.String, ItemDataType.DateTime };
        private static readonly Type[] mScalars = { typeof(bool), typeof(int), typeof(decimal), typeof(string), typeof(DateTime) };
        private static readonly Type[] mHashtables = { typeof(BoolHashtable), typeof(IntHashtable), typeof(DecimalHashtable), typeof(StringHashtable), typeof(DateTimeHashtable) };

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
        /// default center, which gets the reference's default value, the property's logic name and its metadata
        /// attributes when it is not there yet.
        /// </summary>
        public static void Fill(object obj) {
            var type = obj.GetType();
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                var reference = property.GetIndexParameters().Length == 0 && typeof(IConfigRef).IsAssignableFrom(property.PropertyType) ? property.GetValue(obj, null) as IConfigRef : null;
                if (reference != null) reference.Bind(type.FullName + "." + property.Name, property);
            }
        }

        /// <summary>Adds the items a [ConfigurationEnabled] class declares to the center.</summary>
        public static void Register(Type type) {
            throw new NotImplementedException("ConfigurationUtil.Register comes with the issue that runs the configuration");
        }
    }

    internal interface IConfigRef {
        void Bind(string name, PropertyInfo property);
    }

    /// <summary>A reference to a configuration item, with its default value.</summary>
    public abstract class ConfigRef<T> : IConfigRef {

        private BaseConfigurationItem mItem;

        protected ConfigRef(T defaultValue) {
            DefaultValue = defaultValue;
        }

        public T DefaultValue { get; private set; }

        /// <summary>The bound item's value, or the default value while it has none or the reference is not bound.</summary>
        public T Value {
            get { return mItem != null && mItem.Value != null ? (T)mItem.Value : DefaultValue; }
        }

        public override string ToString() {
            return Convert.ToString(Value);
        }

        void IConfigRef.Bind(string name, PropertyInfo property) {
            mItem = ConfigurationCenter.Default.GetOrAdd(name, () => new ConfigurationItem(name, ItemDataTypeUtil.ToItemDataType(typeof(T)), DefaultValue,
                Forks.EnterpriseServices.LogicNameAttribute.GetLogicName(property), property.GetCustomAttributes(true).OfType<IMetadata>().ToList()));
        }
    }

    public class BoolConfigRef : ConfigRef<bool> { public BoolConfigRef(bool value) : base(value) { } }
    public class IntConfigRef : ConfigRef<int> { public IntConfigRef(int value) : base(value) { } }
    public class DecimalConfigRef : ConfigRef<decimal> { public DecimalConfigRef(decimal value) : base(value) { } }
    public class StringConfigRef : ConfigRef<string> { public StringConfigRef(string value) : base(value) { } }
    public class DateTimeConfigRef : ConfigRef<DateTime> { public DateTimeConfigRef(DateTime value) : base(value) { } }
    public class BoolListConfigRef : ConfigRef<IList<bool>> { public BoolListConfigRef(IList<bool> value) : base(value) { } }
    public class IntListConfigRef : ConfigRef<IList<int>> { public IntListConfigRef(IList<int> value) : base(value) { } }
    public class DecimalListConfigRef : ConfigRef<IList<decimal>> { public DecimalListConfigRef(IList<decimal> value) : base(value) { } }
    public class StringListConfigRef : ConfigRef<IList<string>> { public StringListConfigRef() : base(null) { } public StringListConfigRef(IList<string> value) : base(value) { } }
    public class DateTimeListConfigRef : ConfigRef<IList<DateTime>> { public DateTimeListConfigRef(IList<DateTime> value) : base(value) { } }
    public class BoolHashtableConfigRef : ConfigRef<IDictionary<string, bool>> { public BoolHashtableConfigRef(IDictionary<string, bool> value) : base(value) { } }
    public class IntHashtableConfigRef : ConfigRef<IDictionary<string, int>> { public IntHashtableConfigRef(IDictionary<string, int> value) : base(value) { } }
    public class DecimalHashtableConfigRef : ConfigRef<IDictionary<string, decimal>> { public DecimalHashtableConfigRef(IDictionary<string, decimal> value) : base(value) { } }
    public class StringHashtableConfigRef : ConfigRef<IDictionary<string, string>> { public StringHashtableConfigRef(IDictionary<string, string> value) : base(value) { } }
    public class DateTimeHashtableConfigRef : ConfigRef<IDictionary<string, DateTime>> { public DateTimeHashtableConfigRef(IDictionary<string, DateTime> value) : base(value) { } }
}
