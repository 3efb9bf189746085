// Stand-in for the Forks named values (Forks.Utils): NamedValue, LookupValue, LookupSet.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Forks.Utils {

    public interface INamedItem {
        string Name { get; }
    }

    public interface INamedValue {
        short Value { get; }
        string Name { get; }
    }

    /// <summary>Registers the named-value kinds of the loaded assemblies.</summary>
    public static class NamedValueScanner {

        /// <summary>Nothing to gather: a named-value type's names are read from its fields when asked (NamedValue&lt;T&gt;.GetDictionary).</summary>
        public static void Scan() {
        }
    }

    public static class NamedValue {

        internal static INamedValueSettings Settings;

        public static void Init(INamedValueSettings settings) {
            Settings = settings;
        }

        /// <summary>
        /// The codes and names of the named-value type <paramref name="type"/> (the T of NamedValue&lt;T&gt;); a
        /// <paramref name="name"/> (a mask of the settings; "_No_" is none) keeps the codes that the settings give it.
        /// </summary>
        public static IDictionary<short, string> GetDictionary(Type type, string name) {
            var all = (IDictionary<short, string>)typeof(NamedValue<>).MakeGenericType(type).GetMethod("GetDictionary").Invoke(null, null);
            if (string.IsNullOrEmpty(name) || name == "_No_") {
                return all;
            }
            var codes = Settings.GetMask(type, name);
            return all.Where(p => codes.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);
        }

        public static IEnumerable<string> GetNames(Type type) {
            return GetDictionary(type, null).Values;
        }

        /// <summary>Whether the type is a NamedValue&lt;T&gt; (or one that may be null); <paramref name="idType"/> is then its T.</summary>
        public static bool IsNamedValueType(Type type, out Type idType) {
            type = Nullable.GetUnderlyingType(type) ?? type;
            idType = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(NamedValue<>) ? type.GetGenericArguments()[0] : null;
            return idType != null;
        }
    }

    /// <summary>A value of the named-value type <typeparamref name="T"/>: a code with a name.</summary>
    [Serializable]
    public struct NamedValue<T> : INamedValue, IEquatable<NamedValue<T>>, IComparable {

        private readonly short mValue;

        public NamedValue(short value) {
            mValue = value;
        }

        public NamedValue(int value)
            : this(checked((short)value)) {
        }

        public short Value {
            get { return mValue; }
        }

        /// <summary>The name of the static field of T that holds this value, or the number.</summary>
        public string Name {
            get {
                string name;
                return GetDictionary().TryGetValue(mValue, out name) ? name : mValue.ToString();
            }
        }

        /// <summary>The values of T's static fields of this type, by value, with the fields' names.</summary>
        public static Dictionary<short, string> GetDictionary() {
            var result = new Dictionary<short, string>();
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(NamedValue<T>))) {
                var value = ((NamedValue<T>)field.GetValue(null)).mValue;
                if (!result.ContainsKey(value)) {
                    result.Add(value, field.Name);
                }
            }
            return result;
        }

        public override string ToString() {
            return Name;
        }

        public static explicit operator NamedValue<T>(short value) {
            return new NamedValue<T>(value);
        }

        public static bool operator ==(NamedValue<T> x, NamedValue<T> y) {
            return x.mValue == y.mValue;
        }

        public static bool operator !=(NamedValue<T> x, NamedValue<T> y) {
            return x.mValue != y.mValue;
        }

        public bool Equals(NamedValue<T> other) {
            return mValue == other.mValue;
        }

        public override bool Equals(object obj) {
            return obj is NamedValue<T> && ((NamedValue<T>)obj).mValue == mValue;
        }

        public override int GetHashCode() {
            return mValue;
        }

        public int CompareTo(object obj) {
            return mValue.CompareTo(((NamedValue<T>)obj).mValue);
        }

        public static bool operator <(NamedValue<T> a, NamedValue<T> b) { return a.mValue < b.mValue; }
        public static bool operator >(NamedValue<T> a, NamedValue<T> b) { return a.mValue > b.mValue; }
        public static bool operator <=(NamedValue<T> a, NamedValue<T> b) { return a.mValue <= b.mValue; }
        public static bool operator >=(NamedValue<T> a, NamedValue<T> b) { return a.mValue >= b.mValue; }
    }

    public struct LookupItem {
        public string Name;
        public int Index;
    }

    /// <summary>A value of a lookup list: the list's type id and the item's index.</summary>
    [Serializable]
    public struct LookupValue {

        internal static ILookupSettings Settings;

        public static void Init(ILookupSettings settings) {
            Settings = settings;
        }

        public LookupValue(ushort typeId, int index) {
            TypeId = typeId;
            Index = index;
        }

        public ushort TypeId { get; }

        public int Index { get; }

        /// <summary>The list's type id in the high 16 bits, the item's index in the low ones.</summary>
        public int ToInt32() {
            return TypeId << 16 | Index & 0xFFFF;
        }

        /// <summary>The items of the lookup list <paramref name="typeId"/> (config/LookupValues/&lt;typeId&gt;.xml), none when it has no file.</summary>
        public static IEnumerable<LookupItem> GetItems(ushort typeId) {
            LookupType type;
            if (!Settings.TryGetType(typeId, out type)) {
                return Enumerable.Empty<LookupItem>();
            }
            return type.Items.Select((name, index) => new LookupItem { Name = name, Index = index });
        }
    }

    public static class LookupSet {

        /// <summary>The items of a lookup set, kept as a lookup list is.</summary>
        public static IEnumerable<LookupItem> GetItems(ushort typeId) {
            return LookupValue.GetItems(typeId);
        }
    }

    /// <summary>Where the named-value kinds take their codes and names from.</summary>
    public interface INamedValueSettings {

        /// <summary>The codes of the named-value type that the mask takes.</summary>
        short[] GetMask(Type idType, string mask);
    }

    public class NameValuePair {

        public NameValuePair(string name, short value) {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public short Value { get; private set; }
    }
}
