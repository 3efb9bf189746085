using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.Ert;
using Forks.EnterpriseServices.JsonRpc;
using Forks.JsonRpc.Client;
using Forks.JsonRpc.Client.Data;
using Forks.Utils;
using Quasalia.Hippo;
using Xunit;

namespace Quasalia.Tests.JsonRpc {

    public class JsonRpcTests {

        private const string Hippo = "/" + RpcHost.System + "/Hippo/HippoRpcs/";

        public JsonRpcTests() {
            Assert.NotNull(RpcHost.RootUrl);
        }

        private static string NewPath(string kind) {
            return "/Tests/Rpc/" + kind + "/" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void HippoRpcsAnswerThroughRpcFacade() {
            var template = NewPath("Template");
            TemplateModel.Register(template, new TemplateModel { Template = "<b/>" });
            Assert.Equal("<b/>", RpcFacade.Call<TemplateModel>(Hippo + "GetTemplate", template).Template);

            var tiles = RpcFacade.Call<List<RpcObject>>(Hippo + "GetMyTiles");
            Assert.Equal(HippoViewType.Form, tiles[2].Get<string>("Type"));
            var etag = tiles[0].Get<string>("IconETag");
            Assert.Equal(HippoRpcs.DownloadIcons(new[] { etag }), RpcFacade.Call<List<byte[]>>(Hippo + "DownloadIcons", (object)new[] { etag }));

            var kind = NewPath("ChoiceBox");
            string seen = null;
            ChoiceBox.Register(kind, new ChoiceBoxModel(ChoiceBoxModel.TYPE_TABLE, valueColumn: 2), (k, a) => { seen = a.Input + a.CodeArgs["code"]; return new ChoiceBoxResult(); });
            var args = new ChoiceBoxArgs { Input = "pork" };
            args.CodeArgs["code"] = "7";
            Assert.NotNull(RpcFacade.Call<ChoiceBoxResult>(Hippo + "QueryChoiceBox", kind, args));
            Assert.Equal("pork7", seen);
            Assert.Equal(2, RpcFacade.Call<ChoiceBoxModel>(Hippo + "GetChoiceBox", kind).ValueColumn);

            Assert.Same(typeof(Tile), Entry.CurrentRoot.GetPath("/" + RpcHost.System + "/Hippo/Tile").Data);
            Assert.Contains("not found", Assert.Throws<JsonRpcException>(() => RpcFacade.Call<object>("/" + RpcHost.System + "/Hippo/Tile")).Message);
            Assert.Equal("Not expected entry type.", Assert.Throws<JsonRpcException>(() => RpcFacade.Call<TemplateModel>(Hippo + "GetTemplate", kind)).Message);
            Assert.Contains("takes 1 arguments", Assert.Throws<JsonRpcException>(() => RpcFacade.Call<TemplateModel>(Hippo + "GetTemplate")).Message);
        }

        [Fact]
        public void AFilterRefusesCallsWithoutTicketAndTheFacadeKeepsTheCookieItGets() {
            var template = NewPath("Template");
            TemplateModel.Register(template, new TemplateModel { Template = "<i/>" });
            RpcRuntime.SetFilterFactory(handler => new TicketFilter(handler));
            try {
                Assert.Equal("Unauthorized", Assert.Throws<JsonRpcException>(() => ServerFacade.Call<TemplateModel>("t0", Hippo + "GetTemplate", template)).Message);
                Assert.Equal("<i/>", ServerFacade.Call<TemplateModel>("t1", Hippo + "GetTemplate", template).Template);
                Assert.Equal("Unauthorized", Assert.Throws<JsonRpcException>(() => RpcFacade.Call<TemplateModel>(Hippo + "GetTemplate", template)).Message);
                Assert.Equal("<i/>", RpcFacade.Call<TemplateModel>(Hippo + "GetTemplate", template).Template);
            } finally {
                RpcRuntime.SetFilterFactory(null);
            }
        }

        /// <summary>Lets through calls with ticket "t1"; refuses the others and hands them that ticket, as a login would.</summary>
        private sealed class TicketFilter : IRpcHandler {

            private readonly IRpcHandler mHandler;

            public TicketFilter(IRpcHandler handler) {
                mHandler = handler;
            }

            public void ProcessRequest(RpcContext context) {
                if (context.RequestHeaders.Get("EasyAuth", null) == "t1") {
                    mHandler.ProcessRequest(context);
                } else {
                    context.ResponseHeaders["EasyAuth"] = "t1";
                    context.Response = new Response(context.Request.ID, null, new Error(401, "Unauthorized", null));
                }
            }

            public IEnumerable<IRpcType> ArgumentTypes { get { return mHandler.ArgumentTypes; } }

            public IRpcType ReturnType { get { return mHandler.ReturnType; } }

            public RpcFlags Flags { get { return mHandler.Flags; } }

            public IEnumerable<IMetadata> Meta { get { return mHandler.Meta; } }
        }
    }
}
