// Stand-in for Forks.Json: JSON value encoding and decoding (JsonHelper) and a streaming writer (JsonWriter), on Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Forks.Json {

    public static class JsonHelper {

        /// <summary>A date in the JSON form "/Date(ms+zzzz)/", milliseconds since 1970-01-01 UTC and the local offset.</summary>
        public static string EncodeDateTime(DateTime date) {
            return EncodeDateTime(date, true);
        }

        /// <summary>The same form; without the offset when <paramref name="withZone"/> is false.</summary>
        internal static string EncodeDateTime(DateTime date, bool withZone) {
            var ms = (long)(date.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            if (!withZone) {
                return "/Date(" + ms + ")/";
            }
            var offset = TimeZoneInfo.Local.GetUtcOffset(date);
            return string.Format("/Date({0}{1}{2:hhmm})/", ms, offset < TimeSpan.Zero ? "-" : "+", offset);
        }

        /// <summary>A JSON text as objects: an object is an IDictionary&lt;string, object&gt;, an array an object[], a number a double.</summary>
        public static object Decode(string json) {
            return ToObject(JToken.Parse(json));
        }

        private static object ToObject(JToken token) {
            switch (token.Type) {
                case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JTokenType.Array: return token.Select(ToObject).ToArray();
                case JTokenType.Integer: case JTokenType.Float: return token.Value<double>();
                case JTokenType.Null: case JTokenType.Undefined: return null;
                default: return ((JValue)token).Value;
            }
        }
    }

    /// <summary>Writes JSON to a text writer, value by value.</summary>
    public sealed class JsonWriter : IDisposable {

        private readonly JsonTextWriter mWriter;

        public JsonWriter(TextWriter writer) {
            mWriter = new JsonTextWriter(writer) { CloseOutput = false };
        }

        public void BeginObject() { mWriter.WriteStartObject(); }
        public void EndObject() { mWriter.WriteEndObject(); }
        public void BeginArray() { mWriter.WriteStartArray(); }
        public void EndArray() { mWriter.WriteEndArray(); }
        public void WriteName(string name) { mWriter.WritePropertyName(name); }
        public void Write(int value) { mWriter.WriteValue(value); }
        public void Write(string value) { mWriter.WriteValue(value); }

        public void Dispose() {
            mWriter.Flush();
        }
    }
}
