// Stand-in for Forks.Utils.NamedValue<T>: a small number whose names are the static fields of the template class T.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Forks.Utils {

    [Serializable]
    public struct NamedValue<T> : IComparable {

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

        public override bool Equals(object obj) {
            return obj is NamedValue<T> && ((NamedValue<T>)obj).mValue == mValue;
        }

        public override int GetHashCode() {
            return mValue;
        }

        public int CompareTo(object obj) {
            return mValue.CompareTo(((NamedValue<T>)obj).mValue);
        }

        public static bool operator ==(NamedValue<T> a, NamedValue<T> b) { return a.mValue == b.mValue; }
        public static bool operator !=(NamedValue<T> a, NamedValue<T> b) { return a.mValue != b.mValue; }
        public static bool operator <(NamedValue<T> a, NamedValue<T> b) { return a.mValue < b.mValue; }
        public static bool operator >(NamedValue<T> a, NamedValue<T> b) { return a.mValue > b.mValue; }
        public static bool operator <=(NamedValue<T> a, NamedValue<T> b) { return a.mValue <= b.mValue; }
        public static bool operator >=(NamedValue<T> a, NamedValue<T> b) { return a.mValue >= b.mValue; }
    }
}
