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

        private const string mCNDigits = "零壹贰叁肆伍陆柒捌玖";
        private static readonly string[] mCNPlaces = { "", "拾", "佰", "仟" };
        private static readonly string[] mCNSections = { "", "万", "亿", "万亿" };

        /// <summary>An amount of yuan in capital Chinese numerals, as bills write it: 1234.56 is 壹仟贰佰叁拾肆元伍角陆分, 100 壹佰元整.</summary>
        public static string Decimal2CNum(decimal amount) {
            long fen;
            var yuan = SplitAmount(ref amount, out fen);
            var words = yuan.Length > 0 ? yuan + "元" : "";
            long jiao = fen / 10;
            fen %= 10;
            if (jiao > 0) words += mCNDigits[(int)jiao] + "角";
            else if (fen > 0 && words.Length > 0) words += "零";
            if (fen > 0) return words + mCNDigits[(int)fen] + "分";
            return (words.Length > 0 ? words : "零元") + "整";
        }

        /// <summary>An amount of dollars in capital Chinese numerals, the cents as one number: 123.45 is 壹佰贰拾叁元肆拾伍分.</summary>
        public static string Decimal2CNum4USD(decimal amount) {
            long cents;
            var dollars = SplitAmount(ref amount, out cents);
            var words = dollars.Length > 0 ? dollars + "元" : "";
            if (cents == 0) return (words.Length > 0 ? words : "零元") + "整";
            return words + (cents < 10 && words.Length > 0 ? "零" : "") + IntegerInWords(cents.ToString()) + "分";
        }

        /// <summary>The whole part in words ("" for 0, "负" before a negative amount) and the hundredths of the rounded amount.</summary>
        private static string SplitAmount(ref decimal amount, out long hundredths) {
            amount = Math.Round(amount, 2, MidpointRounding.AwayFromZero);
            var sign = amount < 0 ? "负" : "";
            amount = Math.Abs(amount);
            var whole = decimal.Truncate(amount);
            hundredths = (long)((amount - whole) * 100);
            return sign + IntegerInWords(whole.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>A whole number's decimal digits in capital numerals, one 零 for each run of zeros inside it; "" for 0.</summary>
        private static string IntegerInWords(string digits) {
            var result = new StringBuilder();
            bool zero = false;
            for (int i = 0; i < digits.Length; i++) {
                int digit = digits[i] - '0', position = digits.Length - 1 - i;
                if (digit == 0) {
                    zero = true;
                } else {
                    if (zero && result.Length > 0) result.Append('零');
                    zero = false;
                    result.Append(mCNDigits[digit]).Append(mCNPlaces[position % 4]);
                }
                if (position % 4 == 0 && position > 0 && digits.Substring(Math.Max(0, i - 3), Math.Min(i, 3) + 1).Trim('0').Length > 0) {
                    result.Append(mCNSections[position / 4]);
                }
            }
            return result.ToString();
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
