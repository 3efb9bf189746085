// Part of the Forks ORM stand-in: values between CLR properties and SQLite cells.
using System;
using System.Globalization;
using Forks.Utils;

namespace Forks.EnterpriseServices.DomainObjects2 {

    /// <summary>
    /// Converts values between CLR properties and stored cells. ToDb unwraps NamedValue and Money
    /// to their Value and stores an enum as Int64, a DateTime as invariant text and a TimeSpan as
    /// ticks. A decimal is stored as a double when it survives the round trip, and as text
    /// otherwise. To reverses this for each target type. For null or DBNull it gives the default of
    /// a non-nullable value type only when forProperty is set, and null otherwise.
    /// </summary>
    internal static class DbValue {

        /// <summary>Types stored in one column.</summary>
        internal static bool IsSimple(Type type) {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(Guid) || type == typeof(byte[]) || type == typeof(TimeSpan) || type == typeof(DateTimeOffset)
                || IsNamedValue(type) || IsMoney(type);
        }

        internal static bool IsNamedValue(Type type) {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(NamedValue<>);
        }

        internal static bool IsMoney(Type type) {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Money<>);
        }

        /// <summary>The value as the provider stores it.</summary>
        internal static object ToDb(object value) {
            if (value == null) {
                return DBNull.Value;
            }
            var type = value.GetType();
            if (IsNamedValue(type)) {
                return type.GetProperty("Value").GetValue(value, null);
            }
            if (IsMoney(type)) {
                return type.GetProperty("Value").GetValue(value, null);
            }
            if (type.IsEnum) {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            if (value is DateTime) {
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
            }
            if (value is TimeSpan) {
                return ((TimeSpan)value).Ticks;
            }
            if (value is decimal) {
                // A double keeps numeric comparison; digits a double cannot hold go as text.
                var d = (decimal)value;
                return (decimal)(double)d == d ? (object)(double)d : d.ToString(CultureInfo.InvariantCulture);
            }
            return value;
        }

        /// <summary>
        /// A stored value as the given CLR type: null for DBNull (the default value when <paramref name="forProperty"/>
        /// and the type holds no null).
        /// </summary>
        internal static object To(object value, Type target, bool forProperty) {
            if (value == null || value is DBNull) {
                return forProperty && target.IsValueType && Nullable.GetUnderlyingType(target) == null ? Activator.CreateInstance(target) : null;
            }
            var type = Nullable.GetUnderlyingType(target) ?? target;
            if (type == typeof(object) || type.IsInstanceOfType(value)) {
                return value;
            }
            var inv = CultureInfo.InvariantCulture;
            if (IsNamedValue(type)) {
                return Activator.CreateInstance(type, Convert.ToInt16(Unwrap(value), inv));
            }
            if (IsMoney(type)) {
                return Activator.CreateInstance(type, Convert.ToDecimal(Unwrap(value), inv));
            }
            if (type.IsEnum) {
                return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt64(value, inv));
            }
            if (type == typeof(bool)) {
                return value is string ? ((string)value == "1" || bool.Parse((string)value)) : Convert.ToInt64(value, inv) != 0;
            }
            if (type == typeof(DateTime)) {
                return value is string ? DateTime.Parse((string)value, inv, DateTimeStyles.AllowWhiteSpaces) : Convert.ToDateTime(value, inv);
            }
            if (type == typeof(Guid)) {
                return value is byte[] ? new Guid((byte[])value) : new Guid(value.ToString());
            }
            if (type == typeof(TimeSpan)) {
                return value is string ? TimeSpan.Parse((string)value, inv) : new TimeSpan(Convert.ToInt64(value, inv));
            }
            if (type == typeof(byte[])) {
                return value is Guid ? ((Guid)value).ToByteArray() : System.Text.Encoding.UTF8.GetBytes(value.ToString());
            }
            if (type == typeof(string)) {
                return value is byte[] ? System.Text.Encoding.UTF8.GetString((byte[])value)
                    : value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", inv) : Convert.ToString(value, inv);
            }
            return Convert.ChangeType(Unwrap(value), type, inv);
        }

        private static object Unwrap(object value) {
            var type = value.GetType();
            return IsNamedValue(type) || IsMoney(type) ? type.GetProperty("Value").GetValue(value, null) : value;
        }
    }
}
