using System.Collections.Generic;
using Forks.JsonRpc.Client;
using Newtonsoft.Json;

namespace BO.Utils
{
    /// <summary>
    /// Calls of the plant server 015 (paths below /MainSystem/B3ClientService/Rpcs/). Objects go out as
    /// JSON text (the server reads them after its date conversion) and come back as the server's
    /// JavaScriptSerializer text, whose UTC dates are turned into local time.
    /// </summary>
    public static class Rpc
    {
        public const string Root = "/MainSystem/B3ClientService/Rpcs/";

        static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Local };

        public static T Call<T>(string path, params object[] args)
        {
            return RpcFacade.Call<T>(Root + path, args);
        }

        /// <summary>Calls a method that answers with JSON text and reads that text as T.</summary>
        public static T Get<T>(string path, params object[] args)
        {
            return FromJson<T>(Call<string>(path, args));
        }

        public static string ToJson(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, ReadSettings);
        }
    }
}
