// Stand-in for the Forks JSON-RPC wire format, shared by the server (RpcRuntime) and the clients (RpcFacade, ServerFacade).
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Forks.JsonRpc {

    /// <summary>Objects travel as their public properties; dates are written "/Date(ms+hhmm)/" and read in that or ISO form.</summary>
    internal static class RpcJson {

        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings {
            Converters = { new DateConverter(), new TypedObjectConverter() },
            DateParseHandling = DateParseHandling.None,
            ContractResolver = new DataFormContractResolver()
        });

        /// <summary>Leaves out the properties that are no data-form fields ([NonDFProperty], e.g. a user's RoleID derived from his name).</summary>
        private sealed class DataFormContractResolver : Newtonsoft.Json.Serialization.DefaultContractResolver {
            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization serialization) {
                var property = base.CreateProperty(member, serialization);
                if (member.IsDefined(typeof(Forks.EnterpriseServices.DataForm.NonDFPropertyAttribute), true)) property.Ignored = true;
                return property;
            }
        }

        internal static JObject Parse(string json) {
            using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None }) {
                return JObject.Load(reader);
            }
        }

        internal static JToken ToToken(object value) {
            return value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer);
        }

        internal static object ToObject(JToken token, Type type) {
            return token == null ? (type.IsValueType ? Activator.CreateInstance(type) : null) : token.ToObject(type, Serializer);
        }

        /// <summary>
        /// A value that the receiver types as object is read as the class that its "__type" names: the entry-tree path of an
        /// [RpcObject] class or a BO ("rpcobj", "bo"), as Hippo's models name them. Without one it stays JSON.
        /// </summary>
        private sealed class TypedObjectConverter : JsonConverter {

            public override bool CanConvert(Type objectType) {
                return objectType == typeof(object);
            }

            public override bool CanWrite { get { return false; } }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
                throw new NotSupportedException();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
                var token = JToken.Load(reader);
                var path = token.Type == JTokenType.Object ? token["__type"] as JValue : null;
                Forks.EnterpriseServices.Ert.Entry entry;
                if (path != null && Forks.EnterpriseServices.Ert.Entry.CurrentRoot.TryGetPath((string)path, out entry) && entry.Data is Type) {
                    return token.ToObject((Type)entry.Data, serializer);
                }
                return token is JValue ? ((JValue)token).Value : token;
            }
        }

        private sealed class DateConverter : JsonConverter {

            public override bool CanConvert(Type objectType) {
                return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
            }

            public override bool CanRead { get { return false; } }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
                var date = (DateTime)value;
                writer.WriteValue(Forks.Json.JsonHelper.EncodeDateTime(date, date.Kind != DateTimeKind.Utc));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
                throw new NotSupportedException();
            }
        }
    }
}
