using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Quasalia.TestHost
{
    /// <summary>
    /// A copy of a web folder (Web.config, bin/, config/) started in-process the way the real host starts it:
    /// ASP.NET's ApplicationHost, one application domain. Requests go in memory (<see cref="Send"/>) or, for tries,
    /// over HTTP on 127.0.0.1 (<see cref="Serve"/>). The copy lives in a temp folder, so nothing of this host
    /// reaches the product's web folder.
    /// </summary>
    public sealed class WebApp : IDisposable
    {
        AppHost _host;
        readonly Dictionary<string, string> _cookies = new Dictionary<string, string>();
        HttpListener _listener;

        /// <summary>The temp copy that the application runs from, and its virtual path (e.g. /B2).</summary>
        public string Root { get; }
        public string VirtualPath { get; }

        WebApp(string root, string virtualPath)
        {
            Root = root;
            VirtualPath = virtualPath;
            _host = OnOwnThread(() => (AppHost)ApplicationHost.CreateApplicationHost(typeof(AppHost), virtualPath, root));
        }

        /// <summary>
        /// The one thread that crosses into the application's domain for the test's calls. When a domain unloads (the
        /// test's end, a restart), Mono aborts the threads that have entered it, even after they have left it: the
        /// caller's thread (the test runner's) must never enter. An abort during a call comes back as
        /// <see cref="AppDomainUnloadedException"/>; the thread keeps what a call leaves on it, as the caller's would.
        /// </summary>
        readonly System.Collections.Concurrent.BlockingCollection<Action> _calls = new System.Collections.Concurrent.BlockingCollection<Action>();
        Thread _caller;

        T OnOwnThread<T>(Func<T> call)
        {
            if (_caller == null)
            {
                _caller = new Thread(() =>
                {
                    while (true)
                        try
                        {
                            foreach (var next in _calls.GetConsumingEnumerable()) next();
                            return;
                        }
                        catch (ThreadAbortException) { Thread.ResetAbort(); }
                }) { IsBackground = true, Name = "TestHost " + VirtualPath };
                _caller.Start();
            }
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEvent(false))
            {
                _calls.Add(() =>
                {
                    try { result = call(); }
                    catch (ThreadAbortException) { Thread.ResetAbort(); error = new AppDomainUnloadedException(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.WaitOne();
            }
            if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        /// <summary>
        /// A call into the application. Its domain ends when its Web.config changes (Tools/Restart touches it), as under
        /// the real host; the next call then starts the application again, as the real host does at the next request.
        /// </summary>
        T Call<T>(Func<AppHost, T> call, bool served = false)
        {
            var host = _host;
            try { return served ? call(host) : OnOwnThread(() => call(host)); }
            catch (AppDomainUnloadedException)
            {
                lock (this)
                    if (_host == host) _host = OnOwnThread(() => (AppHost)ApplicationHost.CreateApplicationHost(typeof(AppHost), VirtualPath, Root));
                return served ? call(_host) : OnOwnThread(() => call(_host));
            }
        }

        /// <summary>
        /// Starts a copy of <paramref name="webFolder"/> at <paramref name="virtualPath"/> (MainSystem: /B2, a
        /// subsystem: /B2/O/Name). The host's assembly, and the assemblies beside <paramref name="testCode"/> that the
        /// folder's bin lacks, are put into the copy's bin, so that the application domain can load them.
        /// </summary>
        public static WebApp Start(string webFolder, string virtualPath = "/B2", Assembly testCode = null)
        {
            var root = Path.Combine(Path.GetTempPath(), "quasalia-web-" + Guid.NewGuid().ToString("N"));
            CopyTree(Path.GetFullPath(webFolder), root, true);
            var bin = Path.Combine(root, "bin");
            Directory.CreateDirectory(bin);
            File.Copy(typeof(WebApp).Assembly.Location, Path.Combine(bin, Path.GetFileName(typeof(WebApp).Assembly.Location)), true);
            if (testCode != null) CopyTree(Path.GetDirectoryName(testCode.Location), bin, false);
            return new WebApp(root + "/", "/" + virtualPath.Trim('/'));
        }

        static void CopyTree(string from, string to, bool overwrite)
        {
            Directory.CreateDirectory(to);
            foreach (var f in Directory.GetFiles(from))
            {
                var dest = Path.Combine(to, Path.GetFileName(f));
                if (overwrite || !File.Exists(dest)) File.Copy(f, dest, true);
            }
            foreach (var d in Directory.GetDirectories(from)) {
                var dest = Path.Combine(to, Path.GetFileName(d));
                if (RunState.Contains(Path.GetFileName(d))) Directory.CreateDirectory(dest);
                else CopyTree(d, dest, overwrite);
            }
        }

        /// <summary>What a start leaves in a web folder (its database, its view state) is not copied: each copy starts clean.</summary>
        static readonly string[] RunState = { "App_Data", "ViewState" };

        /// <summary>
        /// The hook behind the licence (PLAN.md, "The licence stays in force"): runs the test's own static method
        /// inside the application's domain, where it supplies what a passed licence check leaves behind, and returns
        /// its result. Its assembly must have been given to <see cref="Start"/> as testCode; its arguments and result
        /// cross the domain border, a failure as an exception whose message is the original's text.
        /// </summary>
        public object BehindLicence(Delegate testCode, params object[] args) => Call(h => h.Run(testCode, args));

        /// <summary>Sends a request through the application, with the cookies that earlier responses set.</summary>
        public HostResponse Send(HostRequest request)
        {
            if (_cookies.Count > 0 && request.Headers["Cookie"] == null)
                request.Headers["Cookie"] = string.Join("; ", _cookies.Select(c => c.Key + "=" + c.Value));
            var response = Call(h => h.Process(request));
            foreach (var c in response.Headers.GetValues("Set-Cookie") ?? new string[0])
            {
                var pair = c.Split(';')[0].Split(new[] { '=' }, 2);
                if (pair.Length == 2 && pair[1].Length > 0) _cookies[pair[0].Trim()] = pair[1];
                else _cookies.Remove(pair[0].Trim());
            }
            return response;
        }

        /// <summary>GET of a URL under the application, relative to it (Tools/X.aspx?a=1) or absolute (/B2/...).</summary>
        public HostResponse Get(string url) => Send(new HostRequest("GET", Absolute(url)));

        /// <summary>POST of a form (application/x-www-form-urlencoded, UTF-8).</summary>
        public HostResponse Post(string url, IDictionary<string, string> form)
        {
            var body = string.Join("&", form.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
            var request = new HostRequest("POST", Absolute(url)) { Body = Encoding.UTF8.GetBytes(body) };
            request.Headers["Content-Type"] = "application/x-www-form-urlencoded; charset=utf-8";
            return Send(request);
        }

        string Absolute(string url) => url.StartsWith("/") ? url : VirtualPath.TrimEnd('/') + "/" + url;

        /// <summary>A port of 127.0.0.1 that nothing listens on now.</summary>
        public static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Serves the application over HTTP on 127.0.0.1:port and returns its URL. Cookies pass through.</summary>
        public string Serve(int port)
        {
            var url = "http://127.0.0.1:" + port + VirtualPath.TrimEnd('/') + "/";
            _listener = new HttpListener();
            _listener.Prefixes.Add(url);
            _listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "TestHost" }.Start();
            return url;
        }

        void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); } catch (Exception) { break; }
                // Each request on a thread of its own: a page that ends its response (Response.Redirect, End) can leave an
                // abort pending on its thread that Mono delivers at the thread's next call into the domain; on a pool
                // thread that was the next request, whose browser then waited for ever.
                new Thread(() => Answer(ctx)) { IsBackground = true }.Start();
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            try
            {
                var request = new HostRequest(ctx.Request.HttpMethod, ctx.Request.RawUrl) { Headers = { ctx.Request.Headers } };
                var body = new MemoryStream();
                ctx.Request.InputStream.CopyTo(body);
                request.Body = body.ToArray();
                var response = Call(h => h.Process(request), true);
                ctx.Response.StatusCode = response.Status;
                foreach (string name in response.Headers)
                    foreach (var value in response.Headers.GetValues(name))
                        switch (name.ToLowerInvariant())
                        {
                            case "content-length": case "transfer-encoding": case "connection": case "keep-alive": case "server": break;
                            case "content-type": ctx.Response.ContentType = value; break;
                            case "location": ctx.Response.RedirectLocation = value; break;
                            default: ctx.Response.Headers.Add(name, value); break;
                        }
                ctx.Response.ContentLength64 = response.Body.Length;
                ctx.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                ctx.Response.StatusCode = 500;
            }
            ctx.Response.Close();
        }

        public void Dispose()
        {
            _listener?.Close();
            try { OnOwnThread(() => { _host.Stop(); return 0; }); _calls.CompleteAdding(); _caller.Join(); Directory.Delete(Root, true); } catch (Exception) { }
        }
    }

    [Serializable]
    public sealed class HostRequest
    {
        public HostRequest(string method, string url) { Method = method; Url = url; }
        public string Method { get; }
        /// <summary>Path and query, e.g. /B2/Tools/X.aspx?a=1.</summary>
        public string Url { get; }
        public NameValueCollection Headers { get; } = new NameValueCollection();
        public byte[] Body { get; set; } = new byte[0];
    }

    [Serializable]
    public sealed class HostResponse
    {
        public int Status { get; set; } = 200;
        public NameValueCollection Headers { get; } = new NameValueCollection();
        public byte[] Body { get; set; }
        public string Text => Encoding.UTF8.GetString(Body);
    }
}
