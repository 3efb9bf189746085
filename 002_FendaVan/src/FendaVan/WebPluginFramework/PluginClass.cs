/*
 * Sets up the plugin at startup, supplies JSON-RPC authentication, and bridges HTTP to the RPC
 * runtime. OnInit runs a fixed sequence of registrations: URL helper, choice-box and drop-list
 * sources, the main system URL parameter, DFXaml assemblies, and warning workers. It then installs
 * the RPC filter, writes the start log, sets up tile icons, adds a queue task and registers a menu
 * part. RpcAuthFilterBase wraps each RPC handler: unless the handler is flagged NoAuth, it reads
 * an "EasyAuth" ticket, resolves a user, and makes that user current before forwarding.
 * RestHandler feeds a request body and cookies into RpcRuntime. It writes the JSON result straight
 * to the response and turns response headers into cookies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Web;
using FendaVan.WebControls2;
using FendaVan.WebControls2.BillReports;
using FendaVan.WebControls2.WebParts;
using FendaVan.WebPluginFramework.CodeChecker;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.DefinedParameters;
using FendaVan.WebPluginFramework.Messages;
using FendaVan.WebPluginFramework.QueueTasks;
using FendaVan.WebPluginFramework.Settings;
using Forks.EnterpriseServices.ExtPropertyStore;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.JsonRpc;
using Forks.EnterpriseServices.DFXaml2;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.IO;

namespace FendaVan.WebPluginFramework
{
    sealed class PluginClass : IPluginClass
    {
        public void OnInit()
        {
            AspUtil.InitToGlobalFunc(WpfPageUrl.ToGlobal);
            RegisterChoiceBoxDataSources();
            InputStateFormatter.RegisterAdapter(typeof(InputStatesControlPanel), InputStateFormatter.EmptyAdapter);
            RegisterCustomDropLists();
            var plugin = PluginManager.Current.FindByName(PluginName);
            Wpf.ParameterManager.Define(plugin,
                Parameter.String(MainSystemRootUrl, "主系统地址", "http://localhost/B2/")
            );

            RegisterDFXamlAssemblyMap();
            InitWarning();
            SetupJsonRpcFilter();
            LoggingStart();
            InitTiles();
            QueueTaskService.Add(new CodeCheckTask());
            FendaVan.Web.Pages.CenterPortal.RegisterPart(new Menus.MenuTreePart());
        }

        private static void InitTiles()
        {
            // Icon paths are checked relative to the parent of the config folder.
            var dir = Directory.GetParent(Wpf.Settings.ConfigFolder).FullName;
            foreach (var pair in PluginManager.Current.GlobalHippoTiles)
            {
                var tile = pair.Value;
                // For example, a tile keyed "Sales" with no icon gets
                // "Images/HippoIcons/Sales.png", or Default.png if that file is missing.
                if (string.IsNullOrEmpty(tile.Icon)) tile.Icon = "Images/HippoIcons/" + pair.Key + ".png";
                //检查文件存在
                if (!File.Exists(Path.Combine(dir, tile.Icon)))
                    tile.Icon = "Images/HippoIcons/Default.png";
                // A custom icon outside Images/HippoIcons/ that exists on disk is kept by the
                // fallback step and then stops startup here.
                if (!tile.Icon.StartsWith("Images/HippoIcons/"))
                    throw new Exception("Tile's Icon must start with Images/HippoIcons/");
            }
        }

        private static void RegisterChoiceBoxDataSources()
        {
            ChoiceBoxSettings.Register("WPF_InputStates", args => InputStatesUtil.FormatTreeList(InputStatesUtil.GetTree(args.CodeArgument)));
            ChoiceBoxSettings.Register("Wpf_BlInterfaces", ChoiceBoxDataSources.BLInterfaces);
            ChoiceBoxSettings.Register("Wpf_Modules", ChoiceBoxDataSources.Modules);
            ChoiceBoxSettings.Register("Wpf_BLMethods", ChoiceBoxDataSources.BLMethods);
            ChoiceBoxSettings.Register("Wpf_Users", ChoiceBoxDataSources.Users);
            ChoiceBoxSettings.Register("Wpf_Groups", ChoiceBoxDataSources.Groups);
            ChoiceBoxSettings.Register("Wpf_Systems", ChoiceBoxDataSources.Systems);
            ChoiceBoxSettings.Register("Wpf_MemoInputs", ChoiceBoxDataSources.MemoInputs);
            ChoiceBoxSettings.Register("Wpf_Plates", ChoiceBoxDataSources.Plates);
        }

        private static void SetupJsonRpcFilter()
        {
            // When the head plugin is "MainSystem", no auth filter is installed and RPC handlers
            // run unwrapped.
            if (PluginManager.Current.HeadPlugin.Name == "MainSystem") return;
            RpcRuntime.SetFilterFactory(x => new RpcAuthFilter(x));
        }


        sealed class RpcAuthFilter : RpcAuthFilterBase
        {
            public RpcAuthFilter(IRpcHandler handler) : base(handler)
            {
            }

            protected override bool TryGetUser(string ticket, out WpfUser user)
            {
                // The lookup by ticket runs under the internal user's identity. The real user
                // replaces it in ProcessRequest on success.
                SwitchUser(Wpf.UsersCache.GetByTag(WpfUser.InternalUserTag));
                try
                {
                    user = Wpf.UsersCache.GetByTag(new Guid(ticket));
                }
                catch (NeedLoginException)
                {
                    user = null;
                    return false;
                }
                return true;
            }
        }


        private static void LoggingStart()
        {
            // Any set NoStartLogging bit in StartUpType suppresses the log line.
            if ((Wpf.StartUpType & StartUpType.NoStartLogging) > 0) return;
            var logfile = Path.Combine(Wpf.Settings.ConfigFolder, "Start.log");
            // Each start appends one timestamp line, so the file grows across restarts.
            File.AppendAllText(logfile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n", Encoding.UTF8);
        }

        private static void RegisterDFXamlAssemblyMap()
        {
            var assemblies = PluginManager.Current.GetAssembliesByType(Plugins.AssemblyFileTypes.DFXamlClass).ToArray();
            DFXamlUtil.RegisterAssemblyMap(assemblies);
        }

        private static void InitWarning()
        {
            var warningFile = Path.Combine(Wpf.Settings.ConfigFolder, "Warnings.xml");
            // A missing Warnings.xml is not an error; no warning workers are registered.
            if (FS.FileExists(warningFile))
            {
                using (var stream = FS.OpenRead(warningFile, false, 4096))
                {
                    // The file's root element must load as WarningWorkers, otherwise the cast
                    // throws during startup.
                    var worker = (WarningWorkers)DFXamlUtil.Load(stream, new FileResourceResolver(), new string[0]);
                    foreach (var w in worker.Workers)
                        WarningEngine.Register(w);
                }
            }
        }

        internal const string PluginName = "System";

        internal const string MainSystemRootUrl = "System.MainSystemRootUrl";

        internal static void RegisterCustomDropLists()
        {
            var typeNames = ExtPropertyStoreUtil.GetDropListTypes();
            // Every drop-list type shares GetDropList, which uses args.Kind to tell the lists
            // apart.
            foreach (var typeName in typeNames)
                ChoiceBoxSettings.Register(typeName, GetDropList);
        }

        private static IEnumerable<WordPair> GetDropList(ChoiceBoxArgument args)
        {
            var dropList = ExtPropertyStoreUtil.ResolveDropList(args.Kind);
            return dropList.Items.Where(item => FilterDropList(item.Text, args.InputArgument)).
                   Select(item => new WordPair(item.Text));
        }

        private static bool FilterDropList(string itemText, string searchKey)
        {
            // An empty key or an empty item text keeps the item, so an empty search returns the
            // whole list.
            if (string.IsNullOrEmpty(searchKey) || string.IsNullOrEmpty(itemText) || itemText.Contains(searchKey))
                return true;
            // If the plain text does not contain the key, the pinyin form of the item text is
            // tried. This lets a romanized key find Chinese items.
            return itemText.GetPinYin().Contains(searchKey);
        }
    }

    abstract class RpcAuthFilterBase : IRpcHandler
    {
        public void ProcessRequest(RpcContext context)
        {
            if (SkipAuth())
                ForwordRequest(context);
            else
            {
                string ticket;
                WpfUser user;
                // Both the ticket and the user must be found. A missing EasyAuth header and an
                // unknown user give the same 401 with the request's ID.
                if (TryGetTicket(context, out ticket) && TryGetUser(ticket, out user))
                {
                    SwitchUser(user);
                    ForwordRequest(context);
                }
                else
                    context.Response = new Response(context.Request.ID, null, new Error(401, "Unauthorized", null));
            }
        }

        private bool SkipAuth()
        {
            return (mHandler.Flags & RpcFlags.NoAuth) == RpcFlags.NoAuth;
        }

        private void ForwordRequest(RpcContext context)
        {
            mHandler.ProcessRequest(context);
        }

        protected void SwitchUser(WpfUser user)
        {
            HttpContext.Current.User = user;
            // A new BLContextImpl is created before setting the user, so business-layer state from
            // an earlier request on this thread is not reused.
            BLContext.Current = new BLContextImpl();
            BLContext.User = user;
            // Handlers carrying Custom/NotUserOperation metadata leave LastOperateTime unchanged.
            // All others copy LastActiveTime into it.
            if (UserOperation())
                user.LastOperateTime = user.LastActiveTime;
        }

        private bool UserOperation()
        {
            return mHandler.Meta.Any(x => x.Catalog == "Custom" && x.Name == "NotUserOperation") == false;
        }

        protected abstract bool TryGetUser(string ticket, out WpfUser user);

        private static bool TryGetTicket(RpcContext context, out string ticket)
        {
            ticket = context.RequestHeaders.Get("EasyAuth", (string)null);
            return ticket != null;
        }

        protected RpcAuthFilterBase(IRpcHandler handler)
        {
            mHandler = handler;
        }

        /// <summary>
        /// Argument types, return type, flags and metadata pass through, so the wrapped handler
        /// looks the same to the runtime.
        /// </summary>
        public IEnumerable<IRpcType> ArgumentTypes { get { return mHandler.ArgumentTypes; } }

        public IRpcType ReturnType { get { return mHandler.ReturnType; } }

        public RpcFlags Flags { get { return mHandler.Flags; } }

        public IEnumerable<IMetadata> Meta { get { return mHandler.Meta; } }

        readonly IRpcHandler mHandler;
    }

    sealed class RestHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            // CORS headers are added only when the request sends Origin. That origin is echoed
            // back and credentials are allowed, so cookies travel cross-origin.
            EnableCors(context);
            var rpcResponse = new RpcResponse(context);
            RpcRuntime.Process(new RpcRequest(context), rpcResponse);
            // The content type and cookies are set after processing; the JSON body was already
            // written when the runtime assigned Json.
            context.Response.ContentType = "application/json; charset=utf-8";
            SetResponseHeaders(context, rpcResponse);
        }

        private static void EnableCors(HttpContext context)
        {
            if (!string.IsNullOrEmpty(context.Request.Headers["Origin"]))
            {
                context.Response.AddHeader("Access-Control-Allow-Origin", context.Request.Headers["Origin"]);
                context.Response.AddHeader("Access-Control-Allow-Credentials", "true");
            }
        }

        private static void SetResponseHeaders(HttpContext context, RpcResponse rpcResponse)
        {
            foreach (var header in rpcResponse.Headers)
            {
                // Each RPC response header is sent as a cookie scoped to the application path, not
                // as an HTTP header.
                SetCookieValue(context.Response, header.Key, header.Value);
            }
        }

        /// <summary>
        /// Reuse across requests works because all per-request state lives in the RpcRequest and
        /// RpcResponse objects built inside ProcessRequest.
        /// </summary>
        public bool IsReusable { get { return true; } }

        sealed class RpcResponse : IRpcRespose
        {
            public RpcResponse(HttpContext context)
            {
                mContext = context;
            }

            public IDictionary<string, string> Headers { get { return mHeaders; } }

            public string Json
            {
                get { return mJson; }
                set
                {
                    mJson = value;
                    // Setting Json writes it to the HTTP response right away, so assigning it
                    // twice emits both values.
                    mContext.Response.Write(value);
                }
            }

            private readonly HttpContext mContext;
            private string mJson;
            private readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>();
        }

        sealed class RpcRequest : IRpcRequest
        {
            public RpcRequest(HttpContext context)
            {
                mHeaders = GetHeaders(context.Request);
                // The whole body is read as one string and the input stream is disposed
                // afterwards.
                using (var stream = context.Request.InputStream)
                using (var reader = new StreamReader(stream))
                {
                    mJson = reader.ReadToEnd();
                }
            }

            public IDictionary<string, string> Headers { get { return mHeaders; } }

            private static IDictionary<string, string> GetHeaders(HttpRequest request)
            {
                var cookies = request.Cookies;
                // Cookies are taken as the request headers by name and value. Duplicate cookie
                // names make ToDictionary throw.
                return Enumerable.Range(0, cookies.Count)
                                 .Select(x => cookies[x])
                                 .ToDictionary(x => x.Name, x => x.Value);
            }

            public string Json { get { return mJson; } }

            readonly string mJson;

            readonly IDictionary<string, string> mHeaders;
        }

        private static void SetCookieValue(HttpResponse response, string cookieName, string value)
        {
            var tokenCookie = new HttpCookie(cookieName, value) { Path = AspUtil.ApplicationPath };
            response.SetCookie(tokenCookie);
        }
    }
}
