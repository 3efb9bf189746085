// Stand-in for Forks.JsonRpc.Client.Data.RpcObject: an object of a JSON-RPC reply, read field by field.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Forks.JsonRpc.Client.Data {

    public sealed class RpcObject {

        [JsonExtensionData]
        private IDictionary<string, JToken> mFields = new Dictionary<string, JToken>();

        public T Get<T>(string name) {
            JToken value;
            if (!mFields.TryGetValue(name, out value)) {
                throw new KeyNotFoundException("the object has no field '" + name + "'");
            }
            return (T)RpcJson.ToObject(value, typeof(T));
        }
    }
}
