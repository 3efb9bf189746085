using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BO.BO;
using BO.BO.Bill;
using BO.Utils;
using BO.Utils.BillRpc;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.QUASALIAClients;
using FendaVan.WebPluginFramework.TimerTasks;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Newtonsoft.Json.Linq;
using Quasalia.Tests.Clients;
using Xunit;
using Server = QUASALIA.B3ClientService.BO;

namespace Quasalia.Tests.ClientService {

    /// <summary>
    /// The central B3's stand-in (stubs/CentralB3) on 127.0.0.1 with a store of the test's own, and the plant server's
    /// site behind the licence with a floor program logged in (Floor), its B3ClientService_ServerHost naming the stand-in.
    /// The site's timer engine is held: each Tick runs it once at a given time, as its timer does every minute.
    /// </summary>
    public sealed class CentralAndPlant : IDisposable {

        public readonly Floor Floor = new Floor();
        public readonly string Store = Path.Combine(Path.GetTempPath(), "central-b3-" + Guid.NewGuid().ToString("N") + ".json");
        public readonly string Url;
        readonly Process mCentral;
        DateTime mClock = new DateTime(2030, 1, 7, 8, 0, 0);

        public CentralAndPlant() {
            Floor.Server.App.BehindLicence((Action)HoldTheTimer);
            var store = JObject.Parse(File.ReadAllText(Root("stubs/CentralB3/seed.json")));
            var recent = (JObject)store["saleOutStores"][0];
            recent["LoadTime"] = DateTime.Now.AddDays(-1).ToString("s");
            var old = (JObject)recent.DeepClone();
            old["ID"] = 2;
            old["LoadTime"] = DateTime.Now.AddDays(-30).ToString("s");
            ((JArray)store["saleOutStores"]).Add(old);
            File.WriteAllText(Store, store.ToString());
            mCentral = StartCentral(Store, out Url);
            try {
                Assert.Matches("^[0-9a-f]{32}$", Join(Floor.Server, Url));
            } catch {
                // xunit disposes no fixture whose constructor failed; the stand-in would outlive the run.
                Dispose();
                throw;
            }
        }

        /// <summary>The central B3's stand-in on a free port of 127.0.0.1 with that store (made from the seed when missing); its Rest.aspx URL.</summary>
        internal static Process StartCentral(string store, out string url) {
            var port = Quasalia.TestHost.WebApp.FreePort();
            var central = Process.Start(new ProcessStartInfo("python3", Root("stubs/CentralB3/central_b3.py") + " " + port + " --store " + store) {
                UseShellExecute = false, RedirectStandardOutput = true });
            url = central.StandardOutput.ReadLine().Split(' ')[3].TrimEnd(',');
            return central;
        }

        static string Root(string path) {
            var root = Path.GetDirectoryName(typeof(CentralAndPlant).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "Quasalia.slnx"))) root = Path.GetDirectoryName(root);
            return Path.Combine(root, path);
        }

        static Type Engine {
            get { return typeof(Wpf).Assembly.GetType("FendaVan.WebPluginFramework.TimerTasks.TimerTaskEngine"); }
        }

        static void HoldTheTimer() {
            ((Forks.Utils.Timers.ITimer)Engine.GetField("mTimer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Stop();
        }

        /// <summary>In the site: the engine reads config/TimerConfig.xml and runs the timers that match the time.</summary>
        static void RunTimers(DateTime at) {
            Engine.GetMethod("SetTimerConfig").Invoke(null, null);
            Engine.GetMethod("Execute", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { at });
        }

        /// <summary>One run of the site's timers at the next minute of the test's clock that is a fifth one (or not); the tasks' log rows of it, by task.</summary>
        public Dictionary<string, TimerTaskLog> Tick(bool fifthMinute = false) {
            do mClock = mClock.AddMinutes(1); while ((mClock.Minute % 5 == 0) != fifthMinute);
            Floor.Server.App.BehindLicence((Action<DateTime>)RunTimers, mClock);
            var query = new DmoQuery(typeof(TimerTaskLog));
            query.Where.Conditions.Add(DQCondition.EQ("ExecuteTime", mClock));
            using (var session = Floor.Server.Session())
                return session.ExecuteList(query).Cast<TimerTaskLog>().ToDictionary(l => l.Task);
        }

        /// <summary>The row of B3ClientService_ServerHost, as the plant's admin keeps it (none when null).</summary>
        public void SetAddress(string url) {
            SetAddress(Floor.Server, url);
        }

        static void SetAddress(PlantServer plant, string url) {
            using (var session = plant.Session()) {
                session.ExecuteNonQuery(new DQDeleteDom(typeof(Server.ServerHost)));
                if (url != null) session.Insert(new Server.ServerHost { ServerUrl = url });
                session.Commit();
            }
        }

        /// <summary>
        /// The plant joined to the central at the URL (also serve-floor.csx's by-hand try): its address set, and the
        /// upload ticket of tester fetched for the request that the central approved (the seed's plant-tester).
        /// </summary>
        public static string Join(PlantServer plant, string url) {
            SetAddress(plant, url);
            return Ticket(plant, url, "tester", "plant-tester");
        }

        /// <summary>In the site: the plant's admin asks the central for a ticket (Tools/QUASALIAServiceTicketManage: 申请, then 查询); the ticket, or why not.</summary>
        static string FetchTicket(string url, string user, string requestId) {
            using (new WpfInternalUserScope()) {
                var bl = BIFactory.Create<IBWPClientBL>();
                if (bl.LoadTicket(url, user) == null)
                    bl.CreateTicket(new QUASALIAServiceTicket { Name = "B3 " + user, Url = url, Username = user, RequestID = requestId, Reason = "过磅上传" });
                var ticket = bl.LoadTicket(url, user);
                if (!ticket.Success) {
                    try {
                        bl.Success(ticket, new QUASALIAClient(url, "").Call<string>("/MainSystem/MainSystem/Rpcs/DeviceAuthenticationRpc/GetTicket", ticket.RequestID));
                    } catch (Exception e) {
                        return e.Message;
                    }
                }
                return bl.LoadTicket(url, user).Ticket;
            }
        }

        public static string Ticket(PlantServer plant, string url, string user, string requestId) {
            return (string)plant.App.BehindLicence((Func<string, string, string, string>)FetchTicket, url, user, requestId);
        }

        public JObject Central() {
            return JObject.Parse(File.ReadAllText(Store));
        }

        /// <summary>What the central's admin does to its store (approving a request, adding master data).</summary>
        public void AtCentral(Action<JObject> change) {
            var store = Central();
            change(store);
            File.WriteAllText(Store, store.ToString());
        }

        public List<T> Rows<T>(string column = null, object value = null) {
            var query = new DmoQuery(typeof(T));
            if (column != null) query.Where.Conditions.Add(DQCondition.EQ(column, value));
            using (var session = Floor.Server.Session())
                return session.ExecuteList(query).Cast<T>().ToList();
        }

        public void Dispose() {
            mCentral.Kill();
            mCentral.WaitForExit();
            Floor.Dispose();
            File.Delete(Store);
        }
    }

    /// <summary>015's timer tasks on the plant server's schedule (config/TimerConfig.xml) against the central B3's stand-in.</summary>
    public class CentralSyncTests : IClassFixture<CentralAndPlant> {

        readonly CentralAndPlant C;

        public CentralSyncTests(CentralAndPlant central) {
            C = central;
        }

        string Ticket(string user, string requestId) {
            return CentralAndPlant.Ticket(C.Floor.Server, C.Url, user, requestId);
        }

        [Fact]
        public void WithoutTheCentralAddressEachTaskFails() {
            C.SetAddress(null);
            try {
                var log = C.Tick(true);
                foreach (var task in new[] { "从B3同步基础信息到Server服务器", "从B3同步单据到Server服务器", "测试上传" }) {
                    Assert.False(log[task].Successful);
                    Assert.StartsWith("请配置服务器地址", log[task].ErrorDescribe);
                }
            } finally {
                C.SetAddress(C.Url);
            }
        }

        [Fact]
        public void MasterDataAndBillsComeDownEveryFifthMinute() {
            Assert.Equal(new[] { "测试上传" }, C.Tick().Keys);
            var log = C.Tick(true);
            Assert.True(log["从B3同步基础信息到Server服务器"].Successful, log["从B3同步基础信息到Server服务器"].ErrorDescribe);
            Assert.True(log["从B3同步单据到Server服务器"].Successful, log["从B3同步单据到Server服务器"].ErrorDescribe);

            // The central's users replace the plant's, with their IDs and passwords: the floor logs in as before.
            Assert.Equal("system,userAdmin,internal,tester,cutter,inspector", string.Join(",", C.Rows<Server.MinWPF_User>().OrderBy(u => u.ID).Select(u => u.Name)));
            Assert.Equal("分割称重员", C.Rows<Server.EmpInfoTable>("User_Name", "cutter").Single().Role);
            Assert.Equal("李四", C.Rows<Server.MinEmployee>("ID", 31L).Single().Name);
            // The host's own session signs out: the licence has two seats.
            C.Floor.Server.App.Get("Mobile/Login.aspx");
            LoginRpcUtil.Login("tester", "secret");
            Assert.Equal(("过磅员", "李四"), (ButcherAppContext.Context.UserConfig.Role, ButcherAppContext.Context.UserConfig.Employee_Name));
            Assert.Equal("张三,李家猪场", string.Join(",", BaseInfoRpcUtil.GetBaseInfoEntity("GetSupplierList").Select(s => s.Item2)));
            Assert.Equal("白条,带皮白条", string.Join(",", C.Rows<Server.Livestock>().OrderBy(l => l.SortNum).Select(l => l.Name)));
            Assert.Equal(new[] { 7L, 8L }, C.Rows<Server.Sanction>().Select(s => s.ID).OrderBy(i => i));
            Assert.Equal(4, C.Rows<Server.ClientGoodsSet_Detail>().Count);
            Assert.Equal("P01", C.Rows<Server.ProductBatch>().Single().Name);
            // Sale-out bills of the last seven days only; the production tasks.
            Assert.Equal(new[] { 501L }, C.Rows<Server.SaleOutStore>().Select(s => s.SaleOutStore_ID));
            Assert.Equal(100m, C.Rows<Server.ProductTask>().Single().Number);

            // 011's goods-set form lists the central's goods sets, one button each (at a station that saved none).
            XmlUtil.SerializerObjToFile(new List<SegmentationWeight.SegmentationWeightGoodSet>(), SegmentationWeight.SegmentationWeightGoodsSetForm.SegmentationWeightGoodsSetFileName);
            var form = new SegmentationWeight.SegmentationWeightGoodsSetForm();
            form.Show();
            Application.DoEvents();
            var classes = (FlowLayoutPanel)form.GetType().GetField("flpClass", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Assert.Equal(new[] { "前腿类", "后腿类", "排骨类" }, classes.Controls.Cast<Control>().Select(c => c.Text));
            form.Close();

            // What changes at the central changes at the plant on the next fifth minute, not before.
            C.AtCentral(s => ((JArray)s["suppliers"]).Add(JObject.FromObject(new { ID = 60, Name = "新丰猪场", Spell = "XFZC" })));
            C.Tick();
            Assert.Equal(2, C.Rows<Server.Supplier>().Count);
            C.Tick(true);
            Assert.Equal("新丰猪场", C.Rows<Server.Supplier>("ID", 60L).Single().Name);
        }

        [Fact]
        public void TicketsComeForApprovedRequestsOnly() {
            // 申请 sends the request to the central, where it waits for its admin.
            Assert.Equal("-32000:你的申请还没有被批准", Ticket("inspector", "plant-inspector"));
            var request = C.Central()["requests"].Single(r => (string)r["RequestID"] == "plant-inspector");
            Assert.Equal(new[] { "BWP", "B3 inspector" }, new[] { (string)request["DeviceType"], (string)request["DeviceNumber"] });
            C.AtCentral(s => s["requests"].Single(r => (string)r["RequestID"] == "plant-inspector")["Checked"] = true);
            var ticket = Ticket("inspector", "plant-inspector");
            Assert.Equal(ticket, (string)C.Central()["tickets"].Single(t => (string)t["Username"] == "inspector")["Ticket"]);
            Assert.Empty(C.Central()["requests"]);
        }

        [Fact]
        public void WeighBillsGoUpGetTheirB3IdAndAreCheckedAndDeletedThere() {
            var bill = StationTests.NewBill(10);
            HouseAndSanctionRpc.UpdateInsertHouseAndSanction(new HouseAndSanctionEdit { ID = bill.ID, Number = 10,
                SanctionDetails = { new BO.BO.WeightBill_SanctionDetail { WeightBill_ID = bill.ID, Index = 1, Sanction_ID = 7, AbnormalItem_ID = 70, AbnormalItem_Name = "病猪", Number = 2 } } });
            Assert.Null(WeightBillRpc.SyncBillB3IdsAndSanctionMoney().Single(b => b.Item1 == bill.ID).Item2);

            Assert.True(C.Tick()["测试上传"].Successful);
            var b3 = WeightBillRpc.SyncBillB3IdsAndSanctionMoney().Single(b => b.Item1 == bill.ID);
            Assert.Equal(100m, b3.Item3);
            var atCentral = C.Central()["weighBills"].Single(b => (long)b["ID"] == b3.Item2);
            Assert.Equal(("tester", "张三", 10), ((string)atCentral["Creator"], (string)atCentral["Bill"]["Supplier_Name"], (int)atCentral["Details"][0]["Number"]));
            // The printed bill's number is its B3 ID.
            Assert.Equal(b3.Item2, WeightBillRpc.GetPrintWeightBill(bill.ID).ID);
            Assert.Equal(100m, C.Rows<Server.WeightBill_SanctionDetail>("WeightBill_ID", bill.ID).Single().Money);
            Assert.True(C.Rows<Server.WeightBill>("ID", bill.ID).Single().Sync);

            WeightBillRpc.DoCheck(bill.ID);
            C.Tick();
            Assert.True((bool)C.Central()["weighBills"].Single(b => (long)b["ID"] == b3.Item2)["Checked"]);

            // Deleted at the weigh station: gone at the central on the next upload, then at the plant.
            WeightBillRpc.Delete(bill.ID);
            C.Tick();
            Assert.Empty(C.Central()["weighBills"].Where(b => (long)b["ID"] == b3.Item2));
            Assert.Empty(C.Rows<Server.WeightBill>("ID", bill.ID));
        }

        [Fact]
        public void SlaughterOrdersAndScaldingCountsGoUpWithTheirWeighBills() {
            var lot = StationTests.NewLot(DateTime.Today, 10);
            SecondOrderRpc.SetFinish(0, lot.ID, new SecondOrder { OrderDetail_ID = lot.ID, HotFadeNumber = 9, PlanNumber = 10 });
            Assert.True(C.Tick()["测试上传"].Successful);

            var uploaded = C.Rows<Server.OrderDetail>("ID", lot.ID).Single();
            Assert.True(uploaded.Sync);
            var order = C.Central()["orderBills"].Single(o => (long)o["ID"] == uploaded.B3MainID);
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), (string)order["Date"]);
            var line = order["Details"].Single(d => (long)d["ID"] == uploaded.B3ID);
            Assert.Equal((10, uploaded.B3WeighBill_ID, 9), ((int)line["PlanNumber"], (long?)line["B3WeighBill_ID"], (int)line["HotFadeNumber"]));

            // A lot of a user without a ticket waits, with the code's reason.
            Func<string, int> creator = name => {
                var dom = new DQUpdateDom(typeof(Server.OrderDetail));
                dom.Columns.Add(new DQUpdateColumn("Creator", name));
                dom.Columns.Add(new DQUpdateColumn("Sync", false));
                dom.Where.Conditions.Add(DQCondition.EQ("ID", lot.ID));
                using (var session = C.Floor.Server.Session()) {
                    session.ExecuteNonQuery(dom);
                    session.Commit();
                }
                return 0;
            };
            creator("cutter");
            var refused = C.Tick()["测试上传"];
            creator("tester");
            Assert.False(refused.Successful);
            Assert.StartsWith("用户'cutter'访问地址'" + C.Url + "'的服务未在系统中定义", refused.ErrorDescribe);
        }
    }
}
