// Stand-in for Forks.Utils.Money<T>: a decimal amount tagged by the template class T that fixes its kind.
using System;

namespace Forks.Utils {

    [Serializable]
    public struct Money<T> : IComparable {

        private readonly decimal mValue;

        public Money(decimal value) {
            mValue = value;
        }

        public decimal Value {
            get { return mValue; }
        }

        public static implicit operator Money<T>(decimal value) {
            return new Money<T>(value);
        }

        public static explicit operator decimal(Money<T> money) {
            return money.mValue;
        }

        public int CompareTo(object obj) {
            return mValue.CompareTo(((Money<T>)obj).mValue);
        }

        public override bool Equals(object obj) {
            return obj is Money<T> && ((Money<T>)obj).mValue == mValue;
        }

        public override int GetHashCode() {
            return mValue.GetHashCode();
        }

        public override string ToString() {
            return mValue.ToString();
        }

        public static bool operator ==(Money<T> a, Money<T> b) { return a.mValue == b.mValue; }
        public static bool operator !=(Money<T> a, Money<T> b) { return a.mValue != b.mValue; }
    }
}
