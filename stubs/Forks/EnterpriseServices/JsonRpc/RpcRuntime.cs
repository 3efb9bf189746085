// Stand-in for the Forks JSON-RPC server (Forks.EnterpriseServices.JsonRpc): the method registry, its scanners and Process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Forks.EnterpriseServices.Ert;
using Forks.JsonRpc;
using Forks.Utils;
using Forks.Utils.Reflection;
using Newtonsoft.Json.Linq;

namespace Forks.EnterpriseServices.JsonRpc {

    /// <summary>A call as the host hands it over: the body and the request's cookies.</summary>
    public interface IRpcRequest {

        string Json { get; }

        IDictionary<string, string> Headers { get; }
    }

    /// <summary>The host writes Json back and turns Headers into cookies.</summary>
    public interface IRpcRespose {

        string Json { get; set; }

        IDictionary<string, string> Headers { get; }
    }

    public interface IRpcType {

        Type Type { get; }
    }

    /// <summary>Serves one method; a filter wraps another handler and forwards to it.</summary>
    public interface IRpcHandler {

        void ProcessRequest(RpcContext context);

        IEnumerable<IRpcType> ArgumentTypes { get; }

        IRpcType ReturnType { get; }

        RpcFlags Flags { get; }

        IEnumerable<IMetadata> Meta { get; }
    }

    public sealed class Request {

        internal Request(object id, string method, JArray parameters) {
            ID = id;
            Method = method;
            Params = parameters;
        }

        public object ID { get; private set; }

        public string Method { get; private set; }

        internal JArray Params { get; private set; }
    }

    public sealed class Response {

        public Response(object id, object result, Error error) {
            ID = id;
            Result = result;
            Error = error;
        }

        public object ID { get; private set; }

        public object Result { get; private set; }

        public Error Error { get; private set; }
    }

    public sealed class Error {

        public Error(int code, string message, object data) {
            Code = code;
            Message = message;
            Data = data;
        }

        public int Code { get; private set; }

        public string Message { get; private set; }

        public object Data { get; private set; }
    }

    public sealed class RpcHeaders : Dictionary<string, string> {

        public RpcHeaders(IDictionary<string, string> values)
            : base(values ?? new Dictionary<string, string>()) {
        }

        public string Get(string key, string defaultValue) {
            string value;
            return TryGetValue(key, out value) ? value : defaultValue;
        }
    }

    public sealed class RpcContext {

        internal RpcContext(Request request, IDictionary<string, string> headers) {
            Request = request;
            RequestHeaders = new RpcHeaders(headers);
            ResponseHeaders = new Dictionary<string, string>();
        }

        public Request Request { get; private set; }

        public Response Response { get; set; }

        public RpcHeaders RequestHeaders { get; private set; }

        /// <summary>Handed to the host with the reply (002's RestHandler sets them as cookies).</summary>
        public IDictionary<string, string> ResponseHeaders { get; private set; }
    }

    public static class RpcRuntime {

        internal const string EntryType = "rpc";

        private static Func<IRpcHandler, IRpcHandler> mFilterFactory;

        /// <summary>Each call's handler is wrapped by the factory's filter; null removes it.</summary>
        public static void SetFilterFactory(Func<IRpcHandler, IRpcHandler> factory) {
            mFilterFactory = factory;
        }

        /// <summary>Reads {"id","method","params":[...]} and writes {"id","result"} or {"id","error":{"code","message"}}.</summary>
        public static void Process(IRpcRequest request, IRpcRespose response) {
            object id = null;
            RpcContext context = null;
            try {
                var json = RpcJson.Parse(request.Json);
                id = json["id"] == null ? null : ((JValue)json["id"]).Value;
                var method = (string)json["method"];
                context = new RpcContext(new Request(id, method, json["params"] as JArray ?? new JArray()), request.Headers);
                Entry entry;
                if (method == null || !Entry.CurrentRoot.TryGetPath(method, out entry) || entry.Type != EntryType) {
                    context.Response = new Response(id, null, new Error(-32601, "method '" + method + "' not found", null));
                } else {
                    var handler = (IRpcHandler)entry.Data;
                    (mFilterFactory == null ? handler : mFilterFactory(handler)).ProcessRequest(context);
                }
            } catch (Exception e) {
                var code = context == null ? -32700 : -32000;
                context = context ?? new RpcContext(null, null);
                context.Response = new Response(id, null, new Error(code, e.Message, null));
            }
            foreach (var header in context.ResponseHeaders) {
                response.Headers[header.Key] = header.Value;
            }
            try {
                response.Json = Write(context.Response).ToString(Newtonsoft.Json.Formatting.None);
            } catch (Exception e) {
                // A result that cannot be written (a property that throws) is answered as the call's error.
                var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                response.Json = Write(new Response(id, null, new Error(-32000, error.Message, null))).ToString(Newtonsoft.Json.Formatting.None);
            }
        }

        private static JObject Write(Response reply) {
            var json = new JObject { { "id", RpcJson.ToToken(reply.ID) } };
            if (reply.Error == null) {
                json.Add("result", RpcJson.ToToken(reply.Result));
            } else {
                var error = new JObject { { "code", reply.Error.Code }, { "message", reply.Error.Message } };
                if (reply.Error.Data != null) {
                    error.Add("data", RpcJson.ToToken(reply.Error.Data));
                }
                json.Add("error", error);
            }
            return json;
        }

        /// <summary>
        /// The entry-tree path of a type: /system/plugin/namespace path/Type. The system is Config.GlobalVars["ert_app"] (set
        /// by the host before the walk); a plugin assembly's name is its root namespace and its last segment the plugin's
        /// name; the namespace path is the namespace below the root with '.' as '/', none for a namespace outside it
        /// (QUASALIA.B3ClientService.Rpcs.BaseInfoRpc: /MainSystem/B3ClientService/Rpcs/BaseInfoRpc); [ErtPath(p)] gives /system + p.
        /// </summary>
        internal static string ErtPath(Type type) {
            var path = type.GetCustomAttribute<ErtPathAttribute>();
            if (path != null) return "/" + Config.GlobalVars["ert_app"] + path.Path;
            var root = type.Assembly.GetName().Name;
            var ns = type.Namespace ?? "";
            var below = ns.StartsWith(root + ".") ? ns.Substring(root.Length + 1).Replace('.', '/') + "/" : "";
            return "/" + Config.GlobalVars["ert_app"] + "/" + root.Substring(root.LastIndexOf('.') + 1) + "/" + below + type.Name;
        }

        /// <summary>Serves each [Rpc] method of a static [Rpc] class at its path/Method.</summary>
        internal static void Register(Type type) {
            var path = ErtPath(type) + "/";
            var classFlags = type.GetCustomAttribute<RpcAttribute>().Flags;
            foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Static)) {
                var attribute = method.GetCustomAttribute<RpcAttribute>();
                if (attribute != null) {
                    Entry.CreateEntry(path + method.Name, Entry.CurrentRoot, new MethodHandler(method, classFlags | attribute.Flags), EntryType);
                }
            }
        }

        private sealed class RpcType : IRpcType {

            public RpcType(Type type) {
                Type = type;
            }

            public Type Type { get; private set; }
        }

        private sealed class MethodHandler : IRpcHandler {

            private readonly MethodInfo mMethod;
            private readonly ParameterInfo[] mParameters;

            public MethodHandler(MethodInfo method, RpcFlags flags) {
                mMethod = method;
                mParameters = method.GetParameters();
                Flags = flags;
            }

            public void ProcessRequest(RpcContext context) {
                var request = context.Request;
                if (request.Params.Count != mParameters.Length) {
                    context.Response = new Response(request.ID, null, new Error(-32602,
                        string.Format("'{0}' takes {1} arguments, not {2}", request.Method, mParameters.Length, request.Params.Count), null));
                    return;
                }
                try {
                    var args = mParameters.Select((p, i) => RpcJson.ToObject(request.Params[i], p.ParameterType)).ToArray();
                    context.Response = new Response(request.ID, mMethod.Invoke(null, args), null);
                } catch (Exception e) {
                    var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                    context.Response = new Response(request.ID, null, new Error(-32000, error.Message, null));
                }
            }

            public IEnumerable<IRpcType> ArgumentTypes {
                get { return mParameters.Select(p => (IRpcType)new RpcType(p.ParameterType)); }
            }

            public IRpcType ReturnType {
                get { return new RpcType(mMethod.ReturnType); }
            }

            public RpcFlags Flags { get; private set; }

            public IEnumerable<IMetadata> Meta {
                get { return mMethod.GetCustomAttributes(true).OfType<IMetadata>(); }
            }
        }
    }

    /// <summary>Registers the methods of the [Rpc] static classes (see RpcRuntime.ErtPath).</summary>
    public sealed class RpcMethodScanner : TypeVisitor {

        public override bool StartVisitType(Type type, TypeType typeType) {
            if (typeType == TypeType.Class && type.IsAbstract && type.IsSealed && type.IsDefined(typeof(RpcAttribute), false)) {
                RpcRuntime.Register(type);
            }
            return false;
        }
    }

    /// <summary>Puts each [RpcObject] type in the entry tree as "rpcobj" (see RpcRuntime.ErtPath); its objects travel as their public properties.</summary>
    public sealed class RpcObjectScanner : TypeVisitor {

        public override bool StartVisitType(Type type, TypeType typeType) {
            if (type.IsDefined(typeof(RpcObjectAttribute), false)) {
                Entry.CreateEntry(RpcRuntime.ErtPath(type), Entry.CurrentRoot, type, "rpcobj");
            }
            return false;
        }
    }
}
