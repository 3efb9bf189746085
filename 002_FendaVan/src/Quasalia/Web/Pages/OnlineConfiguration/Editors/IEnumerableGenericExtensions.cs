/*
 * Parsing helpers that convert strings to int, bool, decimal, DateTime or string using the current
 * culture. Any other type throws ApplicationException, and bad text throws from the underlying
 * Parse. The sequence overload is lazy, so these errors surface only when it is enumerated.
 */
namespace Quasalia.Web.Pages.OnlineConfiguration.Editors
{
    using System;
    using System.Collections.Generic;

    public static class IEnumerableGenericExtensions
    {
        public static IEnumerable<T> ParseTo<T>(this IEnumerable<string> values)
        {
            foreach (var val in values) yield return (T)val.ParseTo<T>();
        }

        public static object ParseTo<T>(this string val)
        {
            Type t = typeof(T);

            if (t == typeof(int)) return int.Parse(val);
            if (t == typeof(bool)) return bool.Parse(val);
            if (t == typeof(decimal)) return decimal.Parse(val);
            if (t == typeof(DateTime)) return DateTime.Parse(val);
            if (t == typeof(string)) return val;

            throw new ApplicationException("internal error: Can not be parsed to type " + t.FullName);
        }
    }
}
