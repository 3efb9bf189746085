using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Forks.EnterpriseServices.Ert;
using Forks.EnterpriseServices.JsonRpc;
using Forks.Utils;
using Forks.Utils.Reflection;
using Newtonsoft.Json.Linq;
using QUASALIA.B3ClientService.BO;
using QUASALIA.B3Frameworks.Utils;
using Xunit;

namespace Quasalia.Tests.ClientService {

    /// <summary>Rules of the plant server 015 that need no database.</summary>
    public class ClientServiceTests {

        [Fact]
        public void ClientDatesAreReadAtTheSendersClock() {
            var serializer = new JavaScriptSerializer();
            var utcMidnight = new DateTime(2024, 5, 1, 0, 0, 0, DateTimeKind.Utc);
            var ms = (long)(utcMidnight - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            // The JSON-RPC form carries the sender's offset, the serializer's own form is UTC; ISO text passes as it is.
            var json = "{\"Date\":\"/Date(" + ms + "+0800)/\",\"ModifyTime\":\"\\/Date(" + ms + ")\\/\",\"Order\":3}";
            var lot = serializer.Deserialize<OrderDetail>(ConvertUtil.ESerializeDateTime(json));
            Assert.Equal(new DateTime(2024, 5, 1, 8, 0, 0), lot.Date);
            Assert.Equal(utcMidnight.ToLocalTime(), lot.ModifyTime);
            Assert.Equal(3, lot.Order);
            Assert.Equal(new DateTime(2024, 4, 30, 22, 30, 0), serializer.Deserialize<OrderDetail>(
                ConvertUtil.ESerializeDateTime("{\"Date\":\"/Date(" + ms + "-0130)/\"}")).Date);
            Assert.Equal("{\"Date\":\"2024-05-01T08:00:00\"}", ConvertUtil.ESerializeDateTime("{\"Date\":\"2024-05-01T08:00:00\"}"));
        }

        sealed class Exchange : IRpcRequest, IRpcRespose {
            public string Json { get; set; }
            public IDictionary<string, string> Headers { get; } = new Dictionary<string, string>();
        }

        [Fact]
        public void RpcsAreServedBelowMainSystemB3ClientService() {
            Config.GlobalVars["ert_app"] = "MainSystem";
            new TypeWalker(new[] { typeof(WeightBill).Assembly }).Accept(new GroupTypeVisitor(new RpcMethodScanner(), new RpcObjectScanner()));
            Entry entry;
            foreach (var path in new[] { "BaseInfoRpc/GetSupplierList", "UserInfoRpc/GetUserEmpInfo", "BillRpc/ClientGoodsSetRpc/GetList",
                "BillRpc/SegmentationWeightRecordRpc/Insert", "BillRpc/TrunksIousOutInStoreRecord_/TrunksIousOutInStoreRecordRpc/Insert" })
                Assert.True(Entry.CurrentRoot.TryGetPath("/MainSystem/B3ClientService/Rpcs/" + path, out entry), path);
            Assert.True(Entry.CurrentRoot.TryGetPath("/MainSystem/B3ClientService/WordPair", out entry));
            // A lot's state is one of 0, 10 and 20; anything else is refused before the database is reached.
            var call = new Exchange { Json = "{\"id\":1,\"method\":\"/MainSystem/B3ClientService/Rpcs/BillRpc/OrderDetailRpc/SetOrderState\",\"params\":[1,5]}" };
            var reply = new Exchange();
            RpcRuntime.Process(call, reply);
            Assert.Equal("错误的状态输入 5", (string)JObject.Parse(reply.Json)["error"]["message"]);
        }
    }
}
