// Stand-in for Forks.Utils.Converter, the framework's value conversions.
using System;
using System.Collections.Generic;
using System.Text;
using Forks.Utils.TypeDescs;

namespace Forks.Utils {

    public static class Converter {

        /// <summary>The field's value, made by <paramref name="create"/> and kept in it when it is null.</summary>
        public static T CreateIfNull<T>(ref T field, Func<T> create) where T : class {
            return field ?? (field = create());
        }

        /// <summary>A byte count in B, KB, MB, GB or TB, e.g. "1.5 GB".</summary>
        public static string ToVolumnString(long bytes) {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = bytes;
            int unit = 0;
            for (; value >= 1024 && unit < units.Length - 1; unit++) value /= 1024;
            return value.ToString(unit == 0 ? "0" : "0.#", System.Globalization.CultureInfo.InvariantCulture) + " " + units[unit];
        }

        /// <summary>GB2312 codes at which the first level's characters (ordered by pinyin) start each initial.</summary>
        private static readonly int[] mPinYinStarts = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
            0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA };
        private const string mPinYinInitials = "abcdefghjklmnopqrstwxyz";

        /// <summary>The initials of the pinyin of each common Chinese character; other characters stay as they are.</summary>
        public static string GetPinYin(this string s) {
            var gb = Encoding.GetEncoding(936);
            var result = new StringBuilder(s.Length);
            foreach (char c in s) {
                var bytes = c < 0x80 ? null : gb.GetBytes(c.ToString());
                int code = bytes != null && bytes.Length == 2 ? bytes[0] << 8 | bytes[1] : 0;
                int i = Array.FindLastIndex(mPinYinStarts, start => start <= code);
                result.Append(i >= 0 && i < mPinYinInitials.Length ? mPinYinInitials[i] : c);
            }
            return result.ToString();
        }

        /// <summary>The value (such as a text typed in) as a value of the type; an empty text is null.</summary>
        public static object ChangeType(object value, ITypeDesc type) {
            if (value == null || value is string && ((string)value).Trim().Length == 0) {
                return null;
            }
            return Forks.EnterpriseServices.DomainObjects2.DbValue.To(value is string ? ((string)value).Trim() : value, type.NeedDotNetType(), false);
        }

        public static string Decimal2CNum(decimal amount) {
            throw new NotImplementedException("Converter.Decimal2CNum comes with the issue that runs the bill reports");
        }

        public static string Decimal2CNum4USD(decimal amount) {
            throw new NotImplementedException("Converter.Decimal2CNum4USD comes with the issue that runs the bill reports");
        }

        public static void AppendCommaList<T>(StringBuilder builder, IEnumerable<T> items, string separator, Func<T, string> toString) {
            bool first = true;
            foreach (var item in items) {
                if (!first) {
                    builder.Append(separator);
                }
                builder.Append(toString(item));
                first = false;
            }
        }

        /// <summary>The values of enum <typeparamref name="T"/> by name.</summary>
        public static IDictionary<string, T> FillEnumNameHash<T>() {
            var hash = new Dictionary<string, T>();
            foreach (T value in Enum.GetValues(typeof(T))) {
                hash[value.ToString()] = value;
            }
            return hash;
        }
    }
}
