using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// Conversions of the JSON text that client programs send.
    /// </summary>
    public static class ConvertUtil
    {
        static readonly Regex JsonDate = new Regex(@"\\?/Date\((-?\d+)([+-]\d{4})?\)\\?/");
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Rewrites the dates of the text that JavaScriptSerializer would not read as the sender's time: the JSON-RPC
        /// form "/Date(ms+0800)/" becomes the sender's clock time (here 8 hours after UTC), "\/Date(ms)\/" this
        /// machine's, both as "yyyy-MM-ddTHH:mm:ss.fff". ISO dates are left as they are.
        /// </summary>
        public static string ESerializeDateTime(this string json)
        {
            if (json == null) return null;
            return JsonDate.Replace(json, m =>
            {
                var time = Epoch.AddMilliseconds(long.Parse(m.Groups[1].Value));
                var zone = m.Groups[2].Value;
                time = zone.Length == 0 ? time.ToLocalTime()
                    : time.AddMinutes((zone[0] == '-' ? -1 : 1) * (int.Parse(zone.Substring(1, 2)) * 60 + int.Parse(zone.Substring(3))));
                return time.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
            });
        }
    }
}
