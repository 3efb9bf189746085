// Stand-in for the Forks configuration center, its items and their typed references (Forks.Utils.Configuration).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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

        public static ItemDataType ToItemDataType(Type type) {
            throw new NotImplementedException("ItemDataTypeUtil comes with the issue that runs the system parameters");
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
            if (!replace && mItems.ContainsKey(item.Name)) throw new ArgumentException("configuration item '" + item.Name + "' already defined");
            mItems[item.Name] = item;
        }

        public void Load(string file) {
            throw new NotImplementedException("ConfigurationCenter.Load comes with the issue that runs the system parameters");
        }

        public void Save(string file) {
            throw new NotImplementedException("ConfigurationCenter.Save comes with the issue that runs the system parameters");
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

        /// <summary>Binds the configuration references of an object to their items in the center.</summary>
        public static void Fill(object obj) {
            throw new NotImplementedException("ConfigurationUtil.Fill comes with the issue that runs the configuration");
        }

        /// <summary>Adds the items a [ConfigurationEnabled] class declares to the center.</summary>
        public static void Register(Type type) {
            throw new NotImplementedException("ConfigurationUtil.Register comes with the issue that runs the configuration");
        }
    }

    /// <summary>A reference to a configuration item, with its default value.</summary>
    public abstract class ConfigRef<T> {

        protected ConfigRef(T defaultValue) {
            DefaultValue = defaultValue;
        }

        public T DefaultValue { get; private set; }

        public T Value {
            get { throw new NotImplementedException("configuration references come with the issue that runs the configuration"); }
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
