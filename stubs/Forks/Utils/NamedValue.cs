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

    /// <summary>
    /// Puts each named-value kind of the loaded assemblies (a class T with public static NamedValue&lt;T&gt; fields) in
    /// the entry tree as "namedvalue", at its path as RpcRuntime.ErtPath gives it.
    /// </summary>
    public static class NamedValueScanner {

        public static void Scan() {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)) {
                Type[] types;
                try {
                    types = assembly.GetTypes();
                } catch (ReflectionTypeLoadException e) {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types.Where(IsKind)) {
                    var path = Forks.EnterpriseServices.JsonRpc.RpcRuntime.ErtPath(type);
                    if (!Forks.EnterpriseServices.Ert.Entry.CurrentRoot.PathExist(path)) {
                        Forks.EnterpriseServices.Ert.Entry.CreateEntry(path, Forks.EnterpriseServices.Ert.Entry.CurrentRoot, type, "namedvalue");
                    }
                }
            }
        }

        /// <summary>A class of a library that cannot be loaded here (WPF under Mono) is no kind.</summary>
        private static bool IsKind(Type type) {
            try {
                return type.IsClass && !type.ContainsGenericParameters && type.GetFields(BindingFlags.Public | BindingFlags.Static)
                    .Any(f => f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(NamedValue<>) && f.FieldType.GetGenericArguments()[0] == type);
            } catch (TypeLoadException) {
                return false;
            }
        }
    }

    public static class NamedValue {

        private static INamedValueSettings mSettings;

        /// <summary>Where the codes and names of the named-value kinds are read from when first asked for.</summary>
        public static void Init(INamedValueSettings settings) {
            mSettings = settings;
        }

        /// <summary>The codes and names of the named-value type <paramref name="type"/> (<paramref name="name"/> picks a subset).</summary>
        public static IDictionary<short, string> GetDictionary(Type type, string name) {
            throw new NotImplementedException("NamedValue.GetDictionary comes with the issue that runs the named values");
        }

        public static IEnumerable<string> GetNames(Type type) {
            throw new NotImplementedException("NamedValue.GetNames comes with the issue that runs the named values");
        }

        public static bool IsNamedValueType(Type type, out Type idType) {
            throw new NotImplementedException("NamedValue.IsNamedValueType comes with the issue that runs the named values");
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

        private static ILookupSettings mSettings;

        /// <summary>Where the lookup lists are read from when they are first asked for.</summary>
        public static void Init(ILookupSettings settings) {
            mSettings = settings;
        }

        public LookupValue(ushort typeId, int index) {
            TypeId = typeId;
            Index = index;
        }

        public ushort TypeId { get; }

        public int Index { get; }

        public int ToInt32() {
            throw new NotImplementedException("LookupValue.ToInt32 comes with the issue that runs the lookup lists");
        }

        public static IEnumerable<LookupItem> GetItems(ushort typeId) {
            throw new NotImplementedException("LookupValue.GetItems comes with the issue that runs the lookup lists");
        }
    }

    public static class LookupSet {

        public static IEnumerable<LookupItem> GetItems(ushort typeId) {
            throw new NotImplementedException("LookupSet.GetItems comes with the issue that runs the lookup lists");
        }
    }

    /// <summary>Where the named-value kinds take their codes and names from.</summary>
    public interface INamedValueSettings {
        IEnumerable<NameValuePair> GetPairs(Type idType);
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
