// Stand-in for Forks.Json.JsonHelper, JSON value encoding.
using System;

namespace Forks.Json {

    public static class JsonHelper {

        /// <summary>A date in the JSON form "/Date(ms+zzzz)/", milliseconds since 1970-01-01 UTC and the local offset.</summary>
        public static string EncodeDateTime(DateTime date) {
            var ms = (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            var offset = TimeZoneInfo.Local.GetUtcOffset(date);
            return string.Format("/Date({0}{1}{2:hhmm})/", ms, offset < TimeSpan.Zero ? "-" : "+", offset);
        }
    }
}
