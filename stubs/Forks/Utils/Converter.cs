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

        public static string GetPinYin(this string s) {
            throw new NotImplementedException("Converter.GetPinYin comes with the issue that runs the drop lists");
        }

        public static object ChangeType(object value, ITypeDesc type) {
            throw new NotImplementedException("Converter.ChangeType comes with the issue that runs the data forms");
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
