// Stand-in for the Forks money types (Forks.Utils): IMoney, Money, Money<T>.
using System;
using Forks.Utils.TypeDescs;

namespace Forks.Utils {

    public interface IMoney {
        decimal Value { get; }
    }

    public static class Money {
        private static IMoneySettings mSettings;

        public static void Init(IMoneySettings settings) {
            mSettings = settings;
        }


        /// <summary>Whether the type is a Money&lt;T&gt; (or one that may be null); <paramref name="moneyType"/> is then its T, the kind of money.</summary>
        public static bool IsMoneyType(ITypeDesc type, out Type moneyType) {
            var t = type.UnWrapNullable().NeedDotNetType();
            moneyType = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Money<>) ? t.GetGenericArguments()[0] : null;
            return moneyType != null;
        }

        /// <summary>Rounds to the digits, halves away from zero.</summary>
        public static decimal ERound(decimal value, int digits) {
            return Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>A Money&lt;T&gt; of the kind T = <paramref name="moneyType"/>.</summary>
        public static object Create(Type moneyType, decimal value) {
            return Activator.CreateInstance(typeof(Money<>).MakeGenericType(moneyType), value);
        }
    }

    [Serializable]
    public struct Money<T> : IMoney, IComparable {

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

    /// <summary>The precision and format of each money kind (the T of Money&lt;T&gt;).</summary>
    public interface IMoneySettings {

        MoneySetting GetSetting(Type moneyType);
    }

    public sealed class MoneySetting {

        public MoneySetting(int precision, string defaultFormat) {
            Precision = precision;
            DefaultFormat = defaultFormat;
        }

        public int Precision { get; private set; }

        public string DefaultFormat { get; private set; }
    }

}
