/*
 * Runs inside the ASP.NET application's domain and carries out what WebApp asks from the test
 * side. Process wraps a HostRequest in a MemoryWorkerRequest, hands it to HttpRuntime, then blocks
 * until the runtime calls EndOfRequest, which moves the gathered output into the HostResponse and
 * signals Done. The worker request answers the runtime's questions from the request's URL, headers
 * and body, and records status, headers and body bytes as the runtime sends them. Run invokes a
 * delegate in this domain and returns failures as text; Stop unloads the domain.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Quasalia.TestHost
{
    /// <summary>Lives in the application's domain; <see cref="WebApp"/> calls it across the domain border.</summary>
    public sealed class AppHost : MarshalByRefObject
    {
        /// <summary>
        /// A null lease never expires, so WebApp's proxy stays usable however long a test waits
        /// between calls.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        public HostResponse Process(HostRequest request)
        {
            var worker = new MemoryWorkerRequest(request);
            // ProcessRequest can return before the request has finished, so Response is read only
            // after Done, which EndOfRequest alone sets.
            HttpRuntime.ProcessRequest(worker);
            // A request that never reaches EndOfRequest fails the caller with the method and URL
            // after two minutes instead of blocking it for ever.
            if (!worker.Done.WaitOne(TimeSpan.FromMinutes(2))) throw new TimeoutException(request.Method + " " + request.Url);
            return worker.Response;
        }

        /// <summary>Exceptions come back as their text: not every exception can cross the domain border.</summary>
        public object Run(Delegate code, object[] args)
        {
            // DynamicInvoke wraps the target's exception in TargetInvocationException, possibly
            // nested; the loop below peels every such layer off.
            try { return code.DynamicInvoke(args); }
            catch (Exception e)
            {
                while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // The message of the new exception is the innermost exception's whole ToString:
                // type, message and stack trace.
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Once unloaded, calls through this proxy raise AppDomainUnloadedException, which
        /// WebApp.Call answers by starting the application again.
        /// </summary>
        public void Stop() => HttpRuntime.UnloadAppDomain();
    }

    /// <summary>One request held in memory, its answer gathered into a <see cref="HostResponse"/>.</summary>
    sealed class MemoryWorkerRequest : HttpWorkerRequest
    {
        readonly HostRequest _request;
        readonly string _path, _query;
        /// <summary>
        /// Collects the body bytes the runtime sends from memory or from files until EndOfRequest
        /// copies them into Response.
        /// </summary>
        readonly MemoryStream _out = new MemoryStream();
        public readonly HostResponse Response = new HostResponse();
        /// <summary>
        /// Starts unset; set once, by EndOfRequest.
        /// </summary>
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public MemoryWorkerRequest(HostRequest request)
        {
            _request = request;
            // Splits at the first '?': "/B2/Tools/X.aspx?a%201=1" gives the decoded path
            // "/B2/Tools/X.aspx" and the query "a%201=1", which stays encoded.
            int q = request.Url.IndexOf('?');
            _path = HttpUtility.UrlDecode(q >= 0 ? request.Url.Substring(0, q) : request.Url);
            _query = q >= 0 ? request.Url.Substring(q + 1) : "";
            if (request.Headers["Host"] == null) request.Headers["Host"] = "127.0.0.1";
            // Only a non-empty body gets a Content-Length, set from the body actually held.
            if (request.Body.Length > 0) request.Headers["Content-Length"] = request.Body.Length.ToString();
        }

        public override string GetUriPath() => _path;
        /// <summary>
        /// Path info is empty, so the runtime treats the whole URI path as the file path.
        /// </summary>
        public override string GetFilePath() => _path;
        public override string GetPathInfo() => "";
        public override string GetQueryString() => _query;
        public override byte[] GetQueryStringRawBytes() => Encoding.UTF8.GetBytes(_query);
        public override string GetRawUrl() => _request.Url;
        public override string GetHttpVerbName() => _request.Method;
        public override string GetHttpVersion() => "HTTP/1.1";
        public override string GetProtocol() => "http";
        public override bool IsSecure() => false;
        public override string GetLocalAddress() => "127.0.0.1";
        public override int GetLocalPort() => 80;
        public override string GetRemoteAddress() => "127.0.0.1";
        public override int GetRemotePort() => 0;
        public override string GetServerName() => _request.Headers["Host"].Split(':')[0];
        public override string GetAppPath() => HttpRuntime.AppDomainAppVirtualPath;
        public override string GetAppPathTranslated() => HttpRuntime.AppDomainAppPath;
        public override string GetFilePathTranslated() => MapPath(_path);
        public override string MapPath(string virtualPath)
        {
            // With app "/B2", "/B2/Tools/X.aspx" gives "Tools/X.aspx" under the application's
            // folder; with app "/" the trimmed prefix is empty and the whole path is kept.
            var app = HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/');
            var rel = virtualPath.StartsWith(app, StringComparison.OrdinalIgnoreCase) ? virtualPath.Substring(app.Length) : virtualPath;
            // The leading slash is trimmed because Path.Combine drops the first part when the
            // second is rooted.
            return Path.Combine(HttpRuntime.AppDomainAppPath, rel.TrimStart('/'));
        }
        /// <summary>
        /// Known headers are asked for by index; the index is turned into its header name and
        /// looked up, giving null when absent.
        /// </summary>
        public override string GetKnownRequestHeader(int index) => _request.Headers[GetKnownRequestHeaderName(index)];
        public override string GetUnknownRequestHeader(string name) => _request.Headers[name];
        public override string[][] GetUnknownRequestHeaders()
        {
            var list = new System.Collections.Generic.List<string[]>();
            // Only headers without a known index are listed, so none is reported both ways.
            foreach (string k in _request.Headers)
                if (GetKnownRequestHeaderIndex(k) < 0) list.Add(new[] { k, _request.Headers[k] });
            return list.ToArray();
        }
        /// <summary>
        /// SERVER_SOFTWARE is the only server variable with a value; all others are null.
        /// </summary>
        public override string GetServerVariable(string name) => name == "SERVER_SOFTWARE" ? "Quasalia.TestHost" : null;
        public override byte[] GetPreloadedEntityBody() => _request.Body;
        public override int GetPreloadedEntityBodyLength() => _request.Body.Length;
        public override int GetTotalEntityBodyLength() => _request.Body.Length;
        /// <summary>
        /// The whole body is preloaded, so ReadEntityBody has nothing more to give and returns 0.
        /// </summary>
        public override bool IsEntireEntityBodyIsPreloaded() => true;
        public override int ReadEntityBody(byte[] buffer, int size) => 0;

        public override void SendStatus(int statusCode, string statusDescription) => Response.Status = statusCode;
        /// <summary>
        /// Add keeps repeated headers, so several Set-Cookie values all reach WebApp.Send, which
        /// reads them with GetValues.
        /// </summary>
        public override void SendKnownResponseHeader(int index, string value) => Response.Headers.Add(GetKnownResponseHeaderName(index), value);
        public override void SendUnknownResponseHeader(string name, string value) => Response.Headers.Add(name, value);
        public override void SendResponseFromMemory(byte[] data, int length) => _out.Write(data, 0, length);
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            var data = File.ReadAllBytes(filename);
            // A negative length means to the file's end: a 100-byte file at offset 10 with length
            // -1 writes 90 bytes.
            _out.Write(data, (int)offset, length < 0 ? data.Length - (int)offset : (int)length);
        }
        public override void SendResponseFromFile(IntPtr handle, long offset, long length) => throw new NotSupportedException();
        /// <summary>
        /// Nothing is flushed early: all output stays in _out until the end of the request.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest()
        {
            // Body is filled before Done is set, so the waiting Process always sees the full
            // response.
            Response.Body = _out.ToArray();
            Done.Set();
        }
    }
}
