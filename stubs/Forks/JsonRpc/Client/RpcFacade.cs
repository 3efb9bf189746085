// Stand-in for the Forks JSON-RPC clients (Forks.JsonRpc.Client): POST {"id":1,"method","params":[...]} to a Rest.aspx.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Forks.JsonRpc.Client {

    /// <summary>The client of one server (the floor programs', 015's): cookies the server sets, such as the login's, go back on each later call.</summary>
    public static class RpcFacade {

        private static readonly CookieContainer mCookies = new CookieContainer();
        private static string mUrl;
        private static string mAppName;

        /// <summary><paramref name="url"/> is the Rest.aspx address or the site root that holds it; <paramref name="appName"/> goes as User-Agent.</summary>
        public static void Init(string url, string appName) {
            lock (mCookies) {
                RpcClient.CheckOnce(mUrl);
                mUrl = url.EndsWith(".aspx", StringComparison.OrdinalIgnoreCase) ? url : url.TrimEnd('/') + "/Rest.aspx";
                mAppName = appName;
            }
        }

        /// <summary>Sends a cookie got elsewhere (the ticket of a login page) with each later call, as one the server set.</summary>
        public static void SetCookie(string name, string value) {
            lock (mCookies) {
                mCookies.Add(new Uri(mUrl), new Cookie(name, value, "/"));
            }
        }

        public static T Call<T>(string method, params object[] args) {
            return RpcClient.Call<T>(mUrl, method, args, request => {
                request.CookieContainer = mCookies;
                request.UserAgent = mAppName;
            });
        }
    }

    /// <summary>Calls between the systems of one site as a given user: the method's first segment names the system.</summary>
    public static class ServerFacade {

        private static readonly object mLock = new object();
        private static string mRootUrl;
        private static string mSystem;

        public static void Init(string system, string mainSystemRootUrl) {
            lock (mLock) {
                RpcClient.CheckOnce(mRootUrl);
                mRootUrl = mainSystemRootUrl.TrimEnd('/') + "/";
                mSystem = system;
            }
        }

        /// <summary>MainSystem is served at the root, another system below O/&lt;system&gt;/; the user tag goes as cookie EasyAuth.</summary>
        public static T Call<T>(string userTag, string method, params object[] args) {
            var system = method.Split('/')[1];
            var url = mRootUrl + (system == "MainSystem" ? "" : "O/" + system + "/") + "Rest.aspx";
            return RpcClient.Call<T>(url, method, args, request => {
                request.Headers[HttpRequestHeader.Cookie] = "EasyAuth=" + userTag;
                request.UserAgent = mSystem;
            });
        }
    }

    /// <summary>An error reply of the server, with its message.</summary>
    public class JsonRpcException : Exception {

        public JsonRpcException(string message)
            : base(message) {
        }
    }

    internal static class RpcClient {

        internal static void CheckOnce(string started) {
            if (started != null) {
                throw new InvalidOperationException("Can only start once");
            }
        }

        internal static T Call<T>(string url, string method, object[] args, Action<HttpWebRequest> prepare) {
            if (url == null) {
                throw new InvalidOperationException("the JSON-RPC client is not started (Init)");
            }
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            prepare(request);
            var body = new JObject { { "id", 1 }, { "method", method }, { "params", new JArray((args ?? new object[0]).Select(RpcJson.ToToken).ToArray()) } };
            var bytes = Encoding.UTF8.GetBytes(body.ToString(Newtonsoft.Json.Formatting.None));
            using (var stream = request.GetRequestStream()) {
                stream.Write(bytes, 0, bytes.Length);
            }
            JObject reply;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8)) {
                reply = RpcJson.Parse(reader.ReadToEnd());
            }
            var error = reply["error"] as JObject;
            if (error != null) {
                throw new JsonRpcException((string)error["message"]);
            }
            return (T)RpcJson.ToObject(reply["result"], typeof(T));
        }
    }
}
