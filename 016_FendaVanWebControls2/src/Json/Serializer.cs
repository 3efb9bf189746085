using System;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace FendaVan.WebControls2.Json {

    /// <summary>Names the JSON key of a property.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class JsonPropertyAttribute : Attribute {
        public JsonPropertyAttribute(string name) {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>Leaves a property out of the JSON while it is null.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class IgnoreIfNullAttribute : Attribute {
    }

    /// <summary>Writes objects as JSON: public members by name, or by their <see cref="JsonPropertyAttribute"/>.</summary>
    public static class Serializer {

        private static readonly JsonSerializerSettings mSettings = new JsonSerializerSettings { ContractResolver = new Resolver() };

        public static string Serialize(object value) {
            return JsonConvert.SerializeObject(value, mSettings);
        }

        /// <summary>Appends <paramref name="s"/> as a quoted JSON string.</summary>
        public static void AsString(StringBuilder builder, string s) {
            builder.Append(JsonConvert.ToString(s));
        }

        private sealed class Resolver : DefaultContractResolver {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
                var property = base.CreateProperty(member, memberSerialization);
                var name = member.GetCustomAttribute<JsonPropertyAttribute>();
                if (name != null) {
                    property.PropertyName = name.Name;
                }
                if (member.IsDefined(typeof(IgnoreIfNullAttribute))) {
                    property.NullValueHandling = NullValueHandling.Ignore;
                }
                return property;
            }
        }
    }
}
