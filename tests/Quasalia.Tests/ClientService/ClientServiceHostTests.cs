/*
 * Tests the plant server's B3ClientService RPCs as the floor programs call them, over Rest.aspx.
 * PlantServer starts the site, logs in as tester and seeds master data; xunit then hands that one
 * instance to every test of ClientServiceHostTests. Call and Json send each RPC and return its
 * result or throw its error text, and Session opens the site's database for setup and for checks
 * the RPCs do not expose. All tests share one database, so each makes its own bills and filters by
 * its own IDs. Date-keyed tests use their own day (yesterday, tomorrow, two or three days on) so
 * their lots stay apart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QUASALIA.B3ClientService.BO;
using Quasalia.Tests.MainSystem;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.ClientService {

    /// <summary>
    /// The plant server's site (web/B3ClientService at /B2/O/B3ClientService) behind the licence, logged in as a floor
    /// program does, with the master data that the sync from B3 would bring.
    /// </summary>
    public sealed class PlantServer : IDisposable {

        /// <summary>
        /// Shared by Call, Json and Session; xunit disposes it through Dispose once the class's
        /// tests are done.
        /// </summary>
        public readonly WebApp App = MainSystemHostTests.Start(true, "B3ClientService");

        public PlantServer() {
            // A successful login answers with a 302 redirect; the cookie it sets is what every
            // later Call relies on, so the tests fail at once if the login is refused.
            Assert.Equal(302, App.Post("Mobile/Login.aspx", new Dictionary<string, string> { { "Name", "tester" }, { "Password", "secret" } }).Status);
            using (var session = Session()) {
                // Fixed IDs that tests look up: sanctions 7 and 8 share abnormal item 70, pens 11
                // and 12, hog grade 2, livestock 3 and body-discount item 21.
                foreach (var row in new object[] {
                    new Sanction { ID = 7, AbnormalItem_ID = 70, AbnormalItem_Name = "病猪" }, new Sanction { ID = 8, AbnormalItem_ID = 70, AbnormalItem_Name = "病猪" },
                    new LiveColonyHouse { ID = 11, Name = "1号圈", Spell = "1HQ" }, new LiveColonyHouse { ID = 12, Name = "2号圈", Spell = "2HQ" },
                    new HogGrade { ID = 2, Name = "一级", Spell = "YJ" }, new PurchaseType { ID = 1, Name = "收购" }, new PurchaseType { ID = 2, Name = "代宰" },
                    new Livestock { ID = 3, Name = "白条", Technics = 1, SortNum = 1, Shortcut = "BT" }, new BodyDiscontItem { ID = 21, Name = "黄疸", Spell = "HD" } })
                    session.Insert(row);
                // The only goods set in the database, with a single detail; CuttingRoomRecords
                // reads it back with Single.
                var set = new ClientGoodsSet { ApplyClient = "分割", Name = "前腿类" };
                set.Details.Add(new ClientGoodsSet_Detail { Goods_ID = 4, Goods_Name = "前腿", Goods_Code = "QT", Goods_Spec = "1kg" });
                session.Insert(set);
                // The seed rows are committed in one transaction before any test's RPC reads them.
                session.Commit();
            }
        }

        /// <summary>A session on the site's database, for what the test puts there or reads beside the RPCs.</summary>
        public IDmoSessionWithTransaction Session() {
            // A new session on the site's database file for each call; callers dispose it with
            // using, and writes need their own Commit.
            return Dmo.NewSession(Path.Combine(App.Root, "App_Data/B3ClientService.db"));
        }

        /// <summary>Calls an RPC below /MainSystem/B3ClientService/Rpcs/ over Rest.aspx with the login's cookie; its error is thrown.</summary>
        public JToken Call(string path, params object[] args) {
            // A JSON-RPC body: the RPC path under /MainSystem/B3ClientService/Rpcs/ and the
            // arguments as a positional array. A string made by J arrives as JSON text, an object
            // as a JSON object.
            var body = JsonConvert.SerializeObject(new { id = 1, method = "/MainSystem/B3ClientService/Rpcs/" + path, @params = args });
            var answer = JObject.Parse(App.Send(new HostRequest("POST", App.VirtualPath + "/Rest.aspx") { Body = Encoding.UTF8.GetBytes(body) }).Text);
            // The server's error message becomes the exception's message, so Error can compare the
            // site's own wording.
            if (answer["error"] != null) throw new Exception((string)answer["error"]["message"]);
            return answer["result"];
        }

        /// <summary>An RPC that answers with JSON text, read.</summary>
        public JToken Json(string path, params object[] args) {
            // For RPCs whose result is itself JSON text: the string result is parsed a second
            // time, and a result that is not a string fails the cast.
            return JToken.Parse((string)Call(path, args));
        }

        public void Dispose() {
            App.Dispose();
        }
    }

    /// <summary>
    /// Each test calls the RPCs in the order a floor program would and asserts what the next RPC or
    /// a direct query sees.
    /// </summary>
    public class ClientServiceHostTests : IClassFixture<PlantServer> {

        readonly PlantServer S;

        public ClientServiceHostTests(PlantServer server) {
            S = server;
        }

        /// <summary>
        /// Serialises a value for RPCs that take their argument as JSON text rather than as an
        /// object.
        /// </summary>
        static string J(object value) {
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Weight is derived as gross less tare: 1000 and 200 give 800, the weight the bill list
        /// shows for a new bill.
        /// </summary>
        static JObject Line(long id, long billId, int index, int number, decimal mao, decimal pi, bool deleted = false) {
            return JObject.FromObject(new { ID = id, WeightBill_ID = billId, Index = index, Number = number, MaoWeight = mao, PiWeight = pi, Weight = mao - pi, DeleteState = deleted });
        }

        /// <summary>
        /// A weighing record; a line ID of 0 stands for a line that is first saved in the same
        /// UpdateOrInsert call.
        /// </summary>
        static object Reading(long lineId, string type, decimal weight) {
            return new { WeightBill_Detail_ID = lineId, Type = type, Weight = weight, Time = DateTime.Now, Delete = false };
        }

        /// <summary>A weigh bill of today, as 012 saves it; the answer's IDs, and the bill's line ID.</summary>
        JToken NewBill(int heads, out long lineId) {
            // ID 0 and RowVersion 0 make a new bill; Load later reports RowVersion 1 after this
            // first save.
            var bill = JObject.FromObject(new { ID = 0, RowVersion = 0, WeighTime = DateTime.Now, Car_ID = 1, Car_Name = "粤A1", Supplier_ID = 5,
                Supplier_Name = "张三", Zone_Name = "东区", Employee_Name = "李四", PurchaseType_ID = 1, PurchaseType_Name = "收购" });
            bill["Details"] = new JArray(Line(0, 0, 1, heads, 1000, 200));
            bill["FarmerDetails"] = JArray.FromObject(new[] { new { ID = 0, Index = 1, Farmer_ID = 9, Farmer_Name = "王五", Number = heads, Weight = 800 } });
            // Both readings carry line ID 0 and land on the bill's only line, so GetWeightRecord
            // of that line returns both.
            var back = S.Json("BillRpc/WeightBillRpc/UpdateOrInsert", bill.ToString(), J(new[] { Reading(0, "毛重", 1000), Reading(0, "皮重", 200) }));
            // The answer nests DetailBack groups by Flag: the "Details" group, then the entry
            // flagged with the line's Index as text ("1"), which holds the line's new ID.
            lineId = (long)back["DetailBack"].Single(b => (string)b["Flag"] == "Details")["DetailBack"].Single(b => (string)b["Flag"] == "1")["ID"];
            return back;
        }

        /// <summary>
        /// Inserts a slaughter lot for the bill at the given order; the RPC answers with the lot's
        /// ID.
        /// </summary>
        long NewLot(long billId, int order, int plan, DateTime date, bool hurry = false) {
            return (long)S.Call("BillRpc/OrderDetailRpc/Insert", J(new { WeightBill_ID = billId, Order = order, PlanNumber = plan, Date = date, IsHurryButcher = hurry }));
        }

        /// <summary>
        /// Returns the message of whatever exception the call throws, and fails the test when it
        /// throws none.
        /// </summary>
        static string Error(Action call) {
            return Assert.ThrowsAny<Exception>(call).Message;
        }

        [Fact]
        public void BaseInfoLists() {
            // Two saves with ID 1: the second overwrites the first, so only 粤A1 is listed
            // afterwards.
            S.Call("BaseInfoRpc/UpdateOrInsertCar", new { ID = 1, Name = "粤A0", Spell = "YA0" });
            S.Call("BaseInfoRpc/UpdateOrInsertCar", new { ID = 1, Name = "粤A1", Spell = "YA1" });
            S.Call("BaseInfoRpc/UpdateOrInsertCar", new { ID = 2, Name = "湘B2", Spell = "XB2" });
            S.Call("BaseInfoRpc/UpdateOrInsertSupplier", new { ID = 5, Name = "张三", Spell = "ZS" });
            Func<JToken, string> names = list => string.Join(",", list.Select(w => w["DisplayName"] + "=" + w["PhyName"]));
            // "粤" matches by name and "XB" by spell; a count of -1 lists every row and 1 cuts the
            // list to one.
            Assert.Equal("粤A1=1", names(S.Call("BaseInfoRpc/GetCarList", "粤", null, 10)));
            Assert.Equal("湘B2=2", names(S.Call("BaseInfoRpc/GetCarList", "XB", null, 10)));
            Assert.Equal("粤A1=1,湘B2=2", names(S.Call("BaseInfoRpc/GetCarList", null, null, -1)));
            Assert.Equal("粤A1=1", names(S.Call("BaseInfoRpc/GetCarList", null, null, 1)));
            // After car 2 is deleted, only car 1 remains in the full list.
            S.Call("BaseInfoRpc/DeleteCar", 2);
            Assert.Equal("粤A1=1", names(S.Call("BaseInfoRpc/GetCarList", null, null, -1)));
            Assert.Equal("张三=5", names(S.Call("BaseInfoRpc/GetSupplierList", "Z", null, 10)));
            Assert.Equal("1号圈=11,2号圈=12", names(S.Call("BaseInfoRpc/GetLiveColonyHouseList", null, null, -1)));
            Assert.Equal("一级=2", names(S.Call("BaseInfoRpc/GetHogGradeList", null, null, -1)));
            // -1 asks for every row here too.
            Assert.Equal("收购=1,代宰=2", names(S.Call("BaseInfoRpc/GetPurchaseTypeList", null, null, -1)));
            // The seeded sanctions come back one row each, though both point at abnormal item 70.
            Assert.Equal("7:70:病猪,8:70:病猪", string.Join(",", S.Call("BaseInfoRpc/GetSanctionList").Select(x => x["ID"] + ":" + x["AbnormalItem_ID"] + ":" + x["AbnormalItem_Name"])));
            // The livestock list is JSON text of tuples: ID, name, technics and shortcut, from the
            // seeded row 3, 白条, 1, BT.
            var livestock = S.Json("BaseInfoRpc/GetLivestock").Single();
            Assert.Equal(new object[] { 3L, "白条", 1L, "BT" }, new object[] { (long)livestock["Item1"], (string)livestock["Item2"], (long)livestock["Item3"], (string)livestock["Item4"] });
        }

        [Fact]
        public void WeighBills() {
            long line1;
            var id = (long)NewBill(10, out line1)["ID"];
            // Finds the bill in today's list by its ID; null once the bill is deleted.
            Func<JToken> listed = () => S.Json("BillRpc/WeightBillRpc/GetWeightBillList", DateTime.Today, null, null).SingleOrDefault(b => (long)b["ID"] == id);
            var item = listed();
            // 10 heads, 800 from 1000 less 200, weighing finished and not printed yet.
            Assert.Equal(new object[] { 10, 800m, true, 0, "粤A1" }, new object[] { (int)item["Number"], (decimal)item["Weight"], (bool)item["FinishWeight"], (int)item["PrintNumber"], (string)item["Car_Name"] });
            // The bill has purchase type 1 and supplier 5: it is listed with 1 and 5 and not with
            // 2.
            Assert.Contains(S.Json("BillRpc/WeightBillRpc/GetWeightBillList", DateTime.Today, 1, 5), b => (long)b["ID"] == id);
            Assert.DoesNotContain(S.Json("BillRpc/WeightBillRpc/GetWeightBillList", DateTime.Today, 2, null), b => (long)b["ID"] == id);

            // Kept and edited below; the copy taken from it before editing still holds the older
            // RowVersion.
            var bill = (JObject)S.Json("BillRpc/WeightBillRpc/Load", id);
            Assert.Equal(new object[] { "东区", 1, "王五", 10 }, new object[] { (string)bill["Zone_Name"], (int)bill["RowVersion"], (string)bill["FarmerDetails"][0]["Farmer_Name"], (int)bill["Details"][0]["Number"] });
            Assert.Equal(new[] { "毛重:1000", "皮重:200" }, S.Json("BillRpc/WeightBillRpc/GetWeightRecord", line1).Select(r => r["Type"] + ":" + (decimal)r["Weight"]));

            // Two more lines: each new reading is saved once, with the line it was read for.
            var stale = bill.ToString();
            // Set now and expected to survive the later save, which starts from a freshly loaded
            // bill.
            bill["Remark"] = "补称";
            ((JArray)bill["Details"]).Add(Line(0, id, 2, 4, 500, 100));
            ((JArray)bill["Details"]).Add(Line(0, id, 3, 1, 50, 10));
            var back = S.Json("BillRpc/WeightBillRpc/UpdateOrInsert", bill.ToString(), J(new[] { Reading(line1, "毛重", 5), Reading(0, "毛重", 500) }));
            // Looks the new lines up by Index in the first DetailBack group, which is the Details
            // group here.
            Func<string, long> newLine = index => (long)back["DetailBack"][0]["DetailBack"].Single(b => (string)b["Flag"] == index)["ID"];
            long line2 = newLine("2"), line3 = newLine("3");
            Assert.Equal(3, S.Json("BillRpc/WeightBillRpc/GetWeightRecord", line1).Count());
            Assert.Equal(500m, (decimal)S.Json("BillRpc/WeightBillRpc/GetWeightRecord", line2).Single()["Weight"]);
            // Saving the copy made before the last save is refused, since its RowVersion is no
            // longer the stored one.
            Assert.Equal("数据已被更改，请重新打开", Error(() => S.Call("BillRpc/WeightBillRpc/UpdateOrInsert", stale, "[]")));

            // The first and last lines deleted: their readings go, and the printed bill shows the live line.
            bill = (JObject)S.Json("BillRpc/WeightBillRpc/Load", id);
            bill["Details"] = new JArray(Line(line1, id, 1, 10, 1000, 200, true), Line(line3, id, 3, 1, 50, 10, true));
            S.Call("BillRpc/WeightBillRpc/UpdateOrInsert", bill.ToString(), "[]");
            // A deleted line's readings are removed with it.
            Assert.Empty(S.Json("BillRpc/WeightBillRpc/GetWeightRecord", line1));
            Assert.Equal("补称", (string)S.Json("BillRpc/WeightBillRpc/Load", id)["Remark"]);
            var print = S.Json("BillRpc/WeightBillRpc/GetPrintWeightBill", id);
            Assert.Equal("4|400|张三", print["Number"] + "|" + (decimal)print["Weight"] + "|" + print["Supplier_Name"]);

            // Each DoCheck counts as a print: two calls make PrintNumber 2.
            S.Call("BillRpc/WeightBillRpc/DoCheck", id, "tester");
            S.Call("BillRpc/WeightBillRpc/DoCheck", id, "tester");
            Assert.Equal(2, (int)listed()["PrintNumber"]);
            // The check row has the bill's ID, so its creator is read by that ID.
            var check = new DQueryDom(new JoinAlias(typeof(WeightBillCheck)));
            check.Columns.Add(DQSelectColumn.Field("Creator"));
            check.Where.Conditions.Add(DQCondition.EQ("ID", id));
            using (var session = S.Session())
                Assert.Equal("tester", check.EExecuteScalar<string>(session));
            // A bill never sent to B3 goes at once, with its lines.
            Assert.True((bool)S.Call("BillRpc/WeightBillRpc/DeleteBill", id));
            // DeleteBill removes a bill that was never synced at once, so the list no longer finds
            // it.
            Assert.Null(listed());
            // Neither is it among the bills whose B3 IDs and sanction money are synced.
            Assert.Empty(S.Json("BillRpc/WeightBillRpc/SyncBillB3IdsAndSanctionMoney", DateTime.Today).Where(b => (long)b["Item1"] == id));
        }

        [Fact]
        public void PensAndPenalties() {
            long line;
            var id = (long)NewBill(12, out line)["ID"];
            // Dated yesterday, so this lot does not mix with other tests' lots of today and later.
            var lot = NewLot(id, 1, 12, DateTime.Today.AddDays(-1));
            using (var session = S.Session()) {
                // The lot is marked as already sent to B3, so the test can see the edit below
                // clear that mark.
                var synced = new DQUpdateDom(typeof(OrderDetail));
                synced.Columns.Add(new DQUpdateColumn("Sync", true));
                synced.Where.Conditions.Add(DQCondition.EQ("ID", lot));
                session.ExecuteNonQuery(synced);
                session.Commit();
            }
            // Sets 10 heads on the 12-head bill, with the given pens and penalties.
            Func<object[], object[], string> edit = (pens, penalties) => J(new { ID = id, HogGrade_ID = 2, HogGrade_Name = "一级", Inspector_ID = 3, Inspector_Name = "检员", Number = 10,
                HouseDetails = pens, SanctionDetails = penalties });
            object pen11 = new { WeightBill_ID = id, Index = 1, LiveColonyHouse_ID = 11, LiveColonyHouse_Name = "1号圈" };
            object pen12 = new { WeightBill_ID = id, Index = 1, LiveColonyHouse_ID = 12, LiveColonyHouse_Name = "2号圈" };
            // Index equals the sanction ID, so penalties 7 and 8 are two lines on one abnormal
            // item.
            Func<int, int, object> penalty = (sanction, number) => new { WeightBill_ID = id, Index = sanction, Sanction_ID = sanction, AbnormalItem_ID = 70, AbnormalItem_Name = "病猪", Number = number };

            // 12 heads become 10: the one open lot follows, and goes to B3 again.
            Assert.False((bool)S.Call("BillRpc/HouseAndSanctionRpc/UpdateInsertHouseAndSanction", edit(new[] { pen11 }, new[] { penalty(7, 1), penalty(8, 2) })));
            // Today's list joins the bill's pen names and shows the new head count.
            var listed = S.Json("BillRpc/HouseAndSanctionRpc/GetHouseAndSanctionList", DateTime.Today).Single(b => (long)b["ID"] == id);
            Assert.Equal("1号圈|10", listed["HouseNames"] + "|" + listed["Number"]);
            // The lot's plan falls from 12 to 10 with the bill.
            Assert.Equal(10, (int)S.Json("BillRpc/OrderDetailRpc/GetOrderDetail", DateTime.Today.AddDays(-1)).Single(l => (long)l["ID"] == lot)["PlanNumber"]);
            using (var session = S.Session()) {
                // Read straight from the database: the lot lost its Sync mark and took the pen
                // name.
                var row = (OrderDetail)session.Load(new DmoIdentity(typeof(OrderDetail), lot));
                Assert.False(row.Sync);
                Assert.Equal("1号圈", row.LiveColonyHouse_Name);
            }

            // Two penalties on one abnormal item stay apart; a pen or penalty left out is dropped.
            S.Call("BillRpc/HouseAndSanctionRpc/UpdateInsertHouseAndSanction", edit(new[] { pen12 }, new[] { penalty(8, 3) }));
            // Only pen 12 and penalty 8 with 3 heads remain; pen 11 and penalty 7 were not sent
            // again.
            var detail = S.Json("BillRpc/HouseAndSanctionRpc/GetHouseAndSanctionDetail", id);
            Assert.Equal(new object[] { 2L, 10, 12L }, new object[] { (long)detail["HogGrade_ID"], (int)detail["Number"], (long)detail["HouseDetails"].Single()["LiveColonyHouse_ID"] });
            Assert.Equal(3, (int)detail["SanctionDetails"].Single()["Number"]);
            Assert.Equal("2号圈", (string)S.Json("BillRpc/WeightBillRpc/Load", id)["HouseNames"]);
            // -1 matches no bill, so the detail RPC answers with the deleted-bill error.
            Assert.Equal("过磅单已被删除", Error(() => S.Call("BillRpc/HouseAndSanctionRpc/GetHouseAndSanctionDetail", -1)));
        }

        [Fact]
        public void SlaughterOrdersAndHurryRecords() {
            // Tomorrow, so this test's lots are the only ones of the day.
            var day = DateTime.Today.AddDays(1);
            long line;
            var bill = (long)NewBill(20, out line)["ID"];
            // a and b are both inserted at order 1; b takes order 1 and a moves to 2, hence
            // "b5,a10" and a maximum order of 2.
            var a = NewLot(bill, 1, 10, day);
            var b = NewLot(bill, 1, 5, day);
            S.Call("BillRpc/HouseAndSanctionRpc/UpdateInsertHouseAndSanction", J(new { ID = bill, Number = 20, HouseDetails = new[] { new { WeightBill_ID = bill, Index = 1, LiveColonyHouse_ID = 11, LiveColonyHouse_Name = "1号圈" } } }));
            Func<string> lots = () => string.Join(",", S.Json("BillRpc/OrderDetailRpc/GetOrderDetail", day).OrderBy(l => (int)l["Order"])
                .Select(l => (long)l["ID"] == a ? "a" + l["PlanNumber"] : "b" + l["PlanNumber"]));
            Assert.Equal("b5,a10", lots());
            Assert.Equal(2, (int)S.Call("BillRpc/OrderDetailRpc/GetMaxOrder", day));
            var need = S.Json("BillRpc/OrderDetailRpc/GetNeedOrderWeightBill", DateTime.Today, null).Single(n => (long)n["WeightBill_ID"] == bill);
            // The bill's 20 heads against 15 already in lots, 10 plus 5.
            Assert.Equal("20|15", need["Number"] + "|" + need["AlreadyNumber"]);
            Assert.Equal(15, (int)S.Call("BillRpc/OrderDetailRpc/GetLastNumber", bill, a));
            // A bill hidden from the list shows only where hidden bills are asked for.
            S.Call("BillRpc/OrderDetailRpc/ChangeShowType", bill, false);
            // A hidden bill shows in the list asked with false and not in the one asked with true.
            Assert.Contains(S.Json("BillRpc/OrderDetailRpc/GetNeedOrderWeightBill", DateTime.Today, false), n => (long)n["WeightBill_ID"] == bill);
            Assert.DoesNotContain(S.Json("BillRpc/OrderDetailRpc/GetNeedOrderWeightBill", DateTime.Today, true), n => (long)n["WeightBill_ID"] == bill);

            // With two open lots the emergency heads belong to none of them.
            var reply = ((string)S.Call("BillRpc/OrderDetailRpc/InsertHurryRecord", J(new { WeightBill_ID = bill, HurryNumber = 3, Time = DateTime.Now }))).Split('|');
            // The reply is "lot|record"; -1 when no single lot takes the heads, here because two
            // are open.
            Assert.Equal("-1", reply[0]);
            S.Call("BillRpc/OrderDetailRpc/DeleteHurryRecord", long.Parse(reply[1]));
            S.Call("BillRpc/OrderDetailRpc/Delete", b);
            // With b deleted, a takes all 20 heads of the bill.
            S.Call("BillRpc/OrderDetailRpc/UpdateNum", a, 20);
            Assert.Equal("a20", lots());

            // With one lot that takes all heads, they are taken from it, and given back.
            reply = ((string)S.Call("BillRpc/OrderDetailRpc/InsertHurryRecord", J(new { WeightBill_ID = bill, HurryNumber = 3, Time = DateTime.Now }))).Split('|');
            // With a alone the record names lot a and takes its 3 heads: 20 becomes 17.
            Assert.Equal(a.ToString(), reply[0]);
            Assert.Equal("a17", lots());
            var record = S.Json("BillRpc/OrderDetailRpc/GetHurryRecordList", bill).Single();
            Assert.Equal("张三|3", record["Supplier_Name"] + "|" + record["HurryNumber"]);
            // Deleting the record returns the lot it took from and gives the 3 heads back.
            Assert.Equal(a, (long)S.Call("BillRpc/OrderDetailRpc/DeleteHurryRecord", long.Parse(reply[1])));
            Assert.Equal("a20", lots());

            // An emergency record becomes a lot of its own.
            reply = ((string)S.Call("BillRpc/OrderDetailRpc/InsertHurryRecord", J(new { WeightBill_ID = bill, HurryNumber = 2, Time = DateTime.Now }))).Split('|');
            // A lot made from the record, at order 2 with the record's 2 heads.
            var hurryLot = (long)S.Call("BillRpc/OrderDetailRpc/InsertByHurryRecord", J(new { WeightBill_ID = bill, Order = 2, PlanNumber = 2, Date = day, IsHurryButcher = true }), long.Parse(reply[1]));
            Assert.Equal(2, (int)S.Json("BillRpc/OrderDetailRpc/GetHurryRecord", long.Parse(reply[1]))["Order"]);
            Assert.Equal(2, (int)S.Call("BillRpc/OrderDetailRpc/GetCurrentOrder", hurryLot));
            Assert.Equal(2, (int)S.Call("BillRpc/OrderDetailRpc/GetHurryRecordNumber", bill));

            // A lot's state is one of 0, 10 and 20; once scalding has started, a lot is neither passed nor deleted.
            Assert.Equal("错误的状态输入 5", Error(() => S.Call("BillRpc/OrderDetailRpc/SetOrderState", a, 5)));
            // 10 starts scalding on lot a; from then on no lot goes before it and it cannot be
            // deleted.
            S.Call("BillRpc/OrderDetailRpc/SetOrderState", a, 10);
            Assert.Equal("不允许插入到已进行烫毛计数顺序之前", Error(() => NewLot(bill, 1, 1, day)));
            Assert.Equal("已开始宰杀，不能修改", Error(() => S.Call("BillRpc/OrderDetailRpc/Delete", a)));
            S.Call("BillRpc/OrderDetailRpc/SetOrderState", a, 20);
            // Asked for the day once lot a is set to 20.
            Assert.Equal(18, (int)S.Call("BillRpc/OrderDetailRpc/GetFinishNumbers", day));
        }

        [Fact]
        public void ScaldingCountsGradingAndDeductions() {
            var day = DateTime.Today.AddDays(2);
            long line;
            var lot = NewLot((long)NewBill(10, out line)["ID"], 1, 10, day);
            // The day's one scalding count; null when the day has none.
            Func<JToken> count = () => S.Json("BillRpc/SecondOrderRpc/SyncSecondOrder", day).SingleOrDefault();
            // Before its lot is set to state 10 the day shows no count; after it, a count with ID
            // 0, not stored yet.
            Assert.Null(count());
            S.Call("BillRpc/OrderDetailRpc/SetOrderState", lot, 10);
            Assert.Equal(0L, (long)count()["ID"]);

            // As 004 sends them: the lot's count with the new heads in it, and the heads.
            var main = (long)S.Call("BillRpc/SecondOrderRpc/InsertDetail", J(new { SecondOrder_ID = 0, Number = 4, Time = DateTime.Now }), J(new { OrderDetail_ID = lot, HotFadeNumber = 4 }), lot);
            // The second entry of 3 heads goes to the same count, whose total becomes 7.
            Assert.Equal(main, (long)S.Call("BillRpc/SecondOrderRpc/InsertDetail", J(new { SecondOrder_ID = main, Number = 3, Time = DateTime.Now }), J(new { ID = main, OrderDetail_ID = lot, HotFadeNumber = 7 }), lot));
            Assert.Equal("7|True", count()["HotFadeNumber"] + "|" + count()["IsOk"]);
            var first = S.Json("BillRpc/SecondOrderRpc/GetSecondOrderDetails", main).Single(d => (int)d["Number"] == 4);
            // Deleting the 4-head entry, with the count's ID and its heads, leaves 7 less 4, so 3.
            S.Call("BillRpc/SecondOrderRpc/DeleteDetail", (long)first["ID"], main, 4);
            S.Call("BillRpc/SecondOrderRpc/SetFinish", main, lot, null);
            Assert.Equal("3|True", count()["HotFadeNumber"] + "|" + count()["Finish"]);
            Assert.True((bool)S.Json("BillRpc/OrderDetailRpc/GetOrderDetail", day).Single()["SecondarySplit"]);

            // The two numbers, 3 and 7, add up to the lot's plan of 10.
            Assert.Equal(3, (int)S.Json("BillRpc/GradeAndWeightRpc/GetGradeAndWeightList", day, true).Single()["Number"]);
            Assert.Equal(7, (int)S.Json("BillRpc/GradeAndWeightRpc/GetGradeAndWeightList", day, false).Single()["Number"]);
            var confirm = S.Json("BillRpc/GradeAndWeightRpc/GetDataConfirmList", day, null).Single();
            Assert.Equal("10|3", confirm["PlanNumber"] + "|" + confirm["HotFadeNumber"]);

            // A grade is stored once per SID: the same SID again updates it.
            Func<decimal, object> grade = weight => new { ID = 0, SID = 5, Index = 1, OrderDetail_ID = lot, Order = 1, Date = day, Technics = 1, Livestock_ID = 3, Livestock_Name = "白条", Weight = weight, Time = DateTime.Now };
            // A new grade with ID 0; a second save with the same SID answers the same ID and
            // overwrites the weight.
            var g = (long)S.Call("BillRpc/GradeAndWeightRpc/UpdateOrInsertDetailOrDelete", J(grade(80.5m)));
            Assert.Equal(g, (long)S.Call("BillRpc/GradeAndWeightRpc/UpdateOrInsertDetailOrDelete", J(grade(81m))));
            Assert.Equal(81m, (decimal)S.Json("BillRpc/CarcassStateWeightRpc/GetGradeAndWeight_DetailByCode", g).Single()["Weight"]);
            // Deleted by ID with IsDeleted; the lookup by that ID then comes back empty.
            S.Call("BillRpc/GradeAndWeightRpc/UpdateOrInsertDetailOrDelete", J(new { ID = g, IsDeleted = true, Time = DateTime.Now }));
            Assert.Empty(S.Json("BillRpc/CarcassStateWeightRpc/GetGradeAndWeight_DetailByCode", g));

            // Saving the setting twice for item 21 keeps one row with the last rate, 0.8.
            foreach (var discount in new[] { 0.9m, 0.8m })
                S.Call("BillRpc/GradeAndWeightRpc/SaveBodyDiscontItemSetting", J(new[] { new { Item1 = 21, Item2 = discount } }));
            var item = S.Json("BillRpc/GradeAndWeightRpc/GetBodyDiscontItemSetting").Single();
            Assert.Equal("黄疸|0.8", item["Name"] + "|" + (decimal)item["Discont"]);
        }

        [Fact]
        public void CarcassStagesAndDroppedPigs() {
            // A carcass record for barcode 1234; the stage RPCs below find it by that code passed
            // as text.
            S.Call("BillRpc/CarcassStateWeightRpc/UpdateOrInsertDetail", J(new { GradeAndWeight_ID = 77, Code = 1234, Time = DateTime.Now }), false);
            S.Call("BillRpc/TrunksIousOutInStoreRpc/UpdateCarcassStateWeight1", "1234", 55.5m);
            var carcass = S.Json("BillRpc/CarcassStateWeightRpc/GetCarcassStateWeightList", DateTime.Today, null).Single();
            // The stage 1 weight also becomes the current weight.
            Assert.Equal("55.5|55.5", (decimal)carcass["State1Weight"] + "|" + (decimal)carcass["CurrentWeight"]);
            // An unknown barcode is refused with its code in the message.
            Assert.Equal("没有找到条码：9 对应的记录", Error(() => S.Call("BillRpc/TrunksIousOutInStoreRpc/UpdateCarcassStateWeight2", "9", 1m)));

            // Skinned pigs dropped from a lot that has no scalding count become a finished lot of their own.
            var day = DateTime.Today.AddDays(3);
            long line;
            // Three days on, so the drop list holds this test's lot only.
            var lot = NewLot((long)NewBill(10, out line)["ID"], 1, 10, day);
            // Dropping 2 heads answers 2, the order of the new dropped lot; the original lot keeps
            // 8 at order 1.
            Assert.Equal(2, (int)S.Call("BillRpc/DropPigRpc/InsertDropPig", lot, 2, (short)1));
            Assert.Equal("1:8:False,2:2:True", string.Join(",", S.Json("BillRpc/DropPigRpc/GetDropPigOrderList", day).OrderBy(l => (int)l["Order"])
                .Select(l => l["Order"] + ":" + l["PlanNumber"] + ":" + l["IsDrop"])));
            // 9 exceeds the 8 heads the lot has left.
            Assert.Equal("毛剥头数不足", Error(() => S.Call("BillRpc/DropPigRpc/InsertDropPig", lot, 9, (short)1)));
        }

        [Fact]
        public void CuttingRoomRecords() {
            // The seeded goods set with its one detail, flattened into one row.
            var goods = S.Json("BillRpc/ClientGoodsSetRpc/GetList").Single();
            Assert.Equal("前腿类|4|前腿|QT|1kg", goods["Name"] + "|" + goods["Goods_ID"] + "|" + goods["Goods_Name"] + "|" + goods["Goods_Code"] + "|" + goods["Goods_Spec"]);
            var id = (long)S.Call("BillRpc/SegmentationWeightRecordRpc/Insert", J(new { BarCode = "B1", Goods_ID = 4, Goods_Name = "前腿", Weight = 10.5m, ProductBatch = "P1" }));
            // The weight total and the record count of goods 4 in batch P1, as "weight,count".
            Assert.Equal("10.5,1", (string)S.Call("BillRpc/SegmentationWeightRecordRpc/GetCountByNameAndBatch", 4, "P1"));
            // Service_ID names the record to update; the goods name and weight change.
            S.Call("BillRpc/SegmentationWeightRecordRpc/Update", J(new { Service_ID = id, BarCode = "B1", Goods_ID = 4, Goods_Name = "后腿", Weight = 11m, ProductBatch = "P1" }));
            var record = S.Json("BillRpc/SegmentationWeightRecordRpc/GetNotInStoreList").Single(r => (long)r["ID"] == id);
            Assert.Equal("后腿|11", record["Goods_Name"] + "|" + (decimal)record["Weight"]);
            Assert.Equal(DateTime.Today, ((DateTime)record["CreateTime"]).Date);
            // The deleted record no longer appears among those not yet in store.
            S.Call("BillRpc/SegmentationWeightRecordRpc/Delete", id);
            Assert.DoesNotContain(S.Json("BillRpc/SegmentationWeightRecordRpc/GetNotInStoreList"), r => (long)r["ID"] == id);
        }
    }
}
