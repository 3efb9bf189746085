using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Forks.EnterpriseServices.JsonRpc;
using Forks.JsonRpc.Client;
using Forks.Utils;
using Forks.Utils.Reflection;
using Quasalia.Hippo;

namespace Quasalia.Tests.JsonRpc {

    /// <summary>
    /// Serves RpcRuntime.Process on 127.0.0.1 (a free port) as 002's RestHandler does: request cookies in as headers,
    /// response headers out as cookies. Scans Quasalia.Hippo as system "RpcTests" and starts RpcFacade and ServerFacade
    /// (once per process) on it.
    /// </summary>
    internal static class RpcHost {

        internal const string System = "RpcTests";

        private static readonly Lazy<string> mRootUrl = new Lazy<string>(Start);

        internal static string RootUrl {
            get { return mRootUrl.Value; }
        }

        private static string Start() {
            Config.GlobalVars["ert_app"] = System;
            new TypeWalker(new[] { typeof(HippoRpcs).Assembly }).Accept(new GroupTypeVisitor(new RpcMethodScanner(), new RpcObjectScanner()));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(root);
            listener.Start();
            new Thread(() => {
                while (true) {
                    Serve(listener.GetContext());
                }
            }) { IsBackground = true }.Start();
            RpcFacade.Init(root, "Quasalia.Tests");
            ServerFacade.Init("MainSystem", root);
            return root;
        }

        private static void Serve(HttpListenerContext http) {
            var request = new Exchange { Headers = http.Request.Cookies.Cast<Cookie>().ToDictionary(c => c.Name, c => c.Value) };
            using (var reader = new StreamReader(http.Request.InputStream, Encoding.UTF8)) {
                request.Json = reader.ReadToEnd();
            }
            var response = new Exchange();
            RpcRuntime.Process(request, response);
            foreach (var header in response.Headers) {
                http.Response.SetCookie(new Cookie(header.Key, header.Value, "/"));
            }
            var bytes = Encoding.UTF8.GetBytes(response.Json);
            http.Response.ContentType = "application/json; charset=utf-8";
            http.Response.OutputStream.Write(bytes, 0, bytes.Length);
            http.Response.Close();
        }

        private sealed class Exchange : IRpcRequest, IRpcRespose {

            public string Json { get; set; }

            public IDictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        }
    }
}
