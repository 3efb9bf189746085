using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BO.BO;
using BO.BO.Bill;
using BO.Utils;
using BO.Utils.BillRpc;
using ButcherClient;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.JsonRpc.Client;
using QUASALIA.WinFormControl;
using Quasalia.Tests.ClientService;
using Xunit;
using Server = QUASALIA.B3ClientService.BO;

namespace Quasalia.Tests.Clients {

    /// <summary>
    /// The plant server served on 127.0.0.1, and this process logged in to it as a floor program: the client config
    /// names the server and a local database, the launcher's login (BO) keeps the ticket for the RPCs. The stations'
    /// files (caches, goods set, logs) go to a temp folder, the working directory meanwhile.
    /// </summary>
    public sealed class Floor : IDisposable {

        public readonly PlantServer Server = new PlantServer();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "quasalia-floor-" + Guid.NewGuid().ToString("N"));
        readonly string mWorkingDirectory = Environment.CurrentDirectory;
        readonly object mOtherFacade;
        static readonly FieldInfo FacadeUrl = typeof(RpcFacade).GetField("mUrl", BindingFlags.NonPublic | BindingFlags.Static);

        public Floor() {
            using (var session = Server.Session()) {
                session.Insert(new Server.EmpInfoTable { User_Name = "tester", Employee_ID = 31, Employee_Name = "检员", Role = "过磅员" });
                session.Commit();
            }
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var url = Server.App.Serve(port);
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            var config = ButcherAppContext.Context.UrlConfig;
            config.ServerUrl = url;
            config.OfflineSqlConnection = Path.Combine(Folder, "local.db");
            // One JSON-RPC client per process: the JSON-RPC tests' host may hold it; it goes back to them afterwards.
            mOtherFacade = FacadeUrl.GetValue(null);
            FacadeUrl.SetValue(null, null);
            RpcFacade.Init(url, "ButcherClient");
            LoginRpcUtil.Login("tester", "secret");
        }

        public void Dispose() {
            FacadeUrl.SetValue(null, mOtherFacade);
            Environment.CurrentDirectory = mWorkingDirectory;
            Server.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>Each station opened on the screen and its central job driven through the form's own handlers, then read back from the server.</summary>
    public class StationTests : IClassFixture<Floor> {

        readonly Floor F;

        public StationTests(Floor floor) {
            F = floor;
        }

        static T Field<T>(object form, string name) {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static void Handler(object form, string name, EventArgs e = null) {
            try {
                form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, new object[] { form, e ?? EventArgs.Empty });
            } catch (TargetInvocationException ex) {
                throw ex.InnerException;
            }
        }

        /// <summary>A touch on a button or another control: its Click event (or another one).</summary>
        static void Touch(Control control, string e = "Click") {
            Assert.NotNull(control);
            typeof(Control).GetMethod("On" + e, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        static void Press(Control pad, string digits) {
            foreach (var digit in digits) Touch(pad.Controls["_" + digit]);
        }

        /// <summary>A touch on a grid cell: the cell becomes current, then the grid's CellClick and CellContentClick handlers run.</summary>
        static void Touch(object form, string grid, int row, int column) {
            var view = Field<DataGridView>(form, grid);
            if (column < 0) column = view.Columns.Cast<DataGridViewColumn>().First(c => c.Visible).Index;
            view.CurrentCell = view.Rows[row].Cells[column];
            var e = new DataGridViewCellEventArgs(column, row);
            foreach (var name in new[] { grid + "_CellClick", grid + "_CellContentClick" })
                if (form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance) != null) Handler(form, name, e);
        }

        static int Row<T>(object form, string grid, Func<T, bool> match) {
            var row = Field<DataGridView>(form, grid).Rows.Cast<DataGridViewRow>().FirstOrDefault(r => match((T)r.DataBoundItem));
            return row == null ? -1 : row.Index;
        }

        static T Item<T>(object form, string grid, Func<T, bool> match) {
            return (T)Field<DataGridView>(form, grid).Rows[Row(form, grid, match)].DataBoundItem;
        }

        /// <summary>Starts the form's refresh loop (its toggle button), waits for the row to show, and stops the loop.</summary>
        static int Refreshed<T>(object form, string toggle, string grid, Func<T, bool> match) {
            Handler(form, toggle);
            WaitFor(() => Row(form, grid, match) >= 0, "the row in " + grid);
            Handler(form, toggle);
            return Row(form, grid, match);
        }

        /// <summary>Pumps the screen's messages (the stations' threads Invoke onto it) until the condition holds.</summary>
        static void WaitFor(Func<bool> condition, string what) {
            var watch = Stopwatch.StartNew();
            while (!condition()) {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "waited in vain for " + what);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        static T Open<T>(Action<T> before = null) where T : Form, IAfterLogin, new() {
            var form = new T();
            before?.Invoke(form);
            form.Generate().Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Runs an action that shows message boxes; each is read and closed, as the operator would.</summary>
        static List<string> Answering(Action action) {
            var seen = new List<string>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 }) {
                timer.Tick += (s, e) => {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) {
                        seen.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box) ?? box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return seen;
        }

        static void SetConfig(Type context, object config) {
            context.GetField("_config", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
        }

        T Load<T>(long id) {
            using (var session = F.Server.Session())
                return (T)session.Load(new DmoIdentity(typeof(T), id));
        }

        List<T> Rows<T>(string column, object value) {
            var query = new DmoQuery(typeof(T));
            query.Where.Conditions.Add(DQCondition.EQ(column, value));
            using (var session = F.Server.Session())
                return session.ExecuteList(query).Cast<T>().ToList();
        }

        /// <summary>A weigh bill of today with its line, saved through the client's wrapper as 012 saves it.</summary>
        public static WeightBill NewBill(int heads) {
            var bill = new WeightBill { WeighTime = DateTime.Now, Supplier_ID = 5, Supplier_Name = "张三" };
            bill.Details.Add(new WeightBill_Detail { Index = 1, Number = heads, MaoWeight = 1000, PiWeight = 200, Weight = 800 });
            WeightBillRpc.UpdateOrInsert(bill, new List<WeightDetail>());
            return bill;
        }

        /// <summary>A lot of the day at the head of its order, of a new bill, in the given state.</summary>
        public static OrderDetail NewLot(DateTime day, int state) {
            var lot = new OrderDetail { WeightBill_ID = NewBill(10).ID, Order = 1, PlanNumber = 10, Date = day };
            OrderDetailRpc.Insert(lot);
            if (state != 0) OrderDetailRpc.SetOrderState(lot.ID, state);
            return lot;
        }

        /// <summary>The scale stand-in on a pseudo-terminal linked into the temp folder; Weigh puts another weight on it.</summary>
        sealed class Scale : IDisposable {
            readonly Process mProcess;
            public readonly string Port;

            public Scale(Floor floor, string model, string weight) {
                Port = Path.Combine(floor.Folder, "COM" + Guid.NewGuid().ToString("N").Substring(0, 6));
                mProcess = Process.Start(new ProcessStartInfo("python3", Root("stubs/Scale/scale.py") + " " + model + " --link " + Port) {
                    UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
                mProcess.StandardOutput.ReadLine();
                Weigh(weight);
            }

            public void Weigh(string weight) {
                mProcess.StandardInput.WriteLine(weight);
                mProcess.StandardInput.Flush();
            }

            public void Dispose() {
                mProcess.Kill();
                mProcess.WaitForExit();
            }
        }

        static string Root(string path) {
            var root = Path.GetDirectoryName(typeof(StationTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "Quasalia.slnx"))) root = Path.GetDirectoryName(root);
            return Path.Combine(root, path);
        }

        [Fact]
        public void WeighStationSavesABillReadFromTheScale() {
            Assert.Equal("用户名或密码不正确", Assert.Throws<Exception>(() => LoginRpcUtil.Login("tester", "wrong")).Message);
            Assert.Equal(typeof(ButcherWeight.WeightForm), Stations.Find(ButcherAppContext.Context.UserConfig.Role, Path.GetDirectoryName(typeof(StationTests).Assembly.Location)));
            using (var scale = new Scale(F, "Xk3190D10", "1000")) {
                SetConfig(typeof(ButcherWeight.WeightContext), new ButcherWeight.WeightSetting { WeightSet = "Xk3190D10", ComSet = scale.Port, RateSet = 9600, BitSet = 8, Format = "0.00" });
                var form = Open<ButcherWeight.WeightForm>();
                var weight = Field<Label>(form, "weightLabel");
                Handler(form, "createBtn_Click");
                Field<UComboBox>(form, "supplierSelect").Fill("张三", "5");
                Handler(form, "enableCheckBox_Click");
                WaitFor(() => weight.Text == "1000.00", "the gross weight on the display");
                Handler(form, "readMaoBtn_Click");
                scale.Weigh("200");
                WaitFor(() => weight.Text == "200.00", "the tare on the display");
                var lines = Field<DataGridView>(form, "weightGrid");
                Touch(form, "weightGrid", 0, -1);
                Handler(form, "readPiBtn_Click");
                ((WeightBill_Detail)lines.Rows[0].DataBoundItem).Number = 10;
                Assert.Contains("保存成功！", Answering(() => Handler(form, "commitBtn_Click")));
                Handler(form, "enableCheckBox_Click");

                var id = Field<WeightBill>(form, "Dmo").ID;
                var listed = Item<WeightBillList>(form, "billGrid", b => b.ID == id);
                Assert.Equal((800m, true), (listed.Weight, listed.FinishWeight));
                var bill = Load<Server.WeightBill>(id);
                Assert.Equal("张三", bill.Supplier_Name);
                var line = Rows<Server.WeightBill_Detail>("WeightBill_ID", id).Single();
                Assert.Equal((10, 1000m, 200m, 800m), (line.Number, line.MaoWeight, line.PiWeight, line.Weight));
                Assert.Equal(new[] { "毛重:1000", "皮重:200" }, Rows<Server.WeightDetail>("WeightBill_Detail_ID", line.ID).OrderBy(r => r.ID).Select(r => r.Type + ":" + r.Weight.ToString("0.##")));
                form.Close();
            }
        }

        [Fact]
        public void InspectionStationRecordsQualityAndSchedulesTheBill() {
            var bill = NewBill(10).ID;
            var form = Open<QualityAndOrder.QualityOrderForm>();
            Touch(form, "weightBillGrid", Refreshed<HouseAndSanctionList>(form, "syncBtn_Click", "weightBillGrid", b => b.ID == bill), -1);
            var pad = Field<Control>(form, "keyBoardPanel");
            Press(pad, "10");
            Touch(Field<List<Button>>(form, "hogGradeBtn").Single(b => b.Name == "_2"));
            Touch(Field<List<Button>>(form, "houseBtn").Single(b => b.Name == "_11"));
            var defects = Field<DataGridView>(form, "sanctionGrid");
            Touch(defects, "GotFocus");
            defects.CurrentCell = defects.Rows[0].Cells[1];
            Press(pad, "2");
            Assert.Contains("提交成功！", Answering(() => Handler(form, "commitBtn_Click")));
            Assert.True(Item<HouseAndSanctionList>(form, "weightBillGrid", b => b.ID == bill).AlreadyHouse);
            var saved = Load<Server.WeightBill>(bill);
            Assert.Equal((2L, "1号圈", "检员"), (saved.HogGrade_ID, saved.HouseNames, saved.Inspector_Name));
            Assert.Equal(11L, Rows<Server.WeightBill_HouseDetail>("WeightBill_ID", bill).Single().LiveColonyHouse_ID);
            var defect = Rows<Server.WeightBill_SanctionDetail>("WeightBill_ID", bill).Single();
            Assert.Equal((7L, 2), (defect.Sanction_ID.Value, defect.Number.Value));

            // Tab 2: the inspected bill goes into today's slaughter order with all its heads.
            Field<TabControl>(form, "uTabControl1").SelectedIndex = 1;
            var pending = Refreshed<NeedOrderEntity>(form, "tab2SyncBtn_Click", "preOrderGrid", n => n.WeightBill_ID == bill);
            Touch(form, "preOrderGrid", pending, Field<DataGridView>(form, "preOrderGrid").ColumnCount - 2);
            var lot = Rows<Server.OrderDetail>("WeightBill_ID", bill).Single();
            Assert.Equal((10, DateTime.Today, "1号圈"), (lot.PlanNumber, lot.Date, lot.LiveColonyHouse_Name));
            Assert.Equal(10, Item<OrderDetail>(form, "orderGrid", l => l.ID == lot.ID).PlanNumber);
            form.Close();
        }

        [Fact]
        public void StunningStationStartsALot() {
            var day = DateTime.Today.AddDays(3);
            var lot = NewLot(day, 0).ID;
            var form = Open<OrderConfirm.OrderConfirmForm>(f => Field<UDatePicker>(f, "uDatePicker1").Date = day);
            Touch(form, "orderGrid", Refreshed<OrderDetail>(form, "syncBtn_Click", "orderGrid", l => l.ID == lot), Field<DataGridView>(form, "orderGrid").ColumnCount - 2);
            Assert.Equal(10, Load<Server.OrderDetail>(lot).OrderState);
            Assert.Equal("取消", Field<DataGridView>(form, "orderGrid").Rows[Row<OrderDetail>(form, "orderGrid", l => l.ID == lot)].Cells["C_OK"].Value);
            form.Close();
        }

        [Fact]
        public void ScaldingStationCountsScaldedHeads() {
            var day = DateTime.Today.AddDays(4);
            var lot = NewLot(day, 10).ID;
            var form = Open<ButcherOrder.ButcherOrderForm>(f => Field<UDatePicker>(f, "uDatePicker1").Date = day);
            Touch(form, "secondOrderGridView", Refreshed<SecondOrder>(form, "syncBtn_Click", "secondOrderGridView", o => o.OrderDetail_ID == lot), -1);
            var pad = Field<Control>(form, "keyPanel");
            Press(pad, "6");
            Handler(form, "okBtn_Click");
            // No more heads scalded than planned: 6 of 10 done, 5 more are refused before the server is asked.
            Press(pad, "5");
            Assert.Equal("烫褪头数多余总头数，请确认！", Assert.Throws<Exception>(() => Handler(form, "okBtn_Click")).Message);
            Assert.Equal(6, Item<SecondOrder>(form, "secondOrderGridView", o => o.OrderDetail_ID == lot).HotFadeNumber);
            var count = Rows<Server.SecondOrder>("OrderDetail_ID", lot).Single();
            Assert.Equal(6, count.HotFadeNumber);
            Assert.Equal(6, Rows<Server.SecondOrder_Detail>("SecondOrder_ID", count.ID).Single().Number);
            Assert.True(Load<Server.OrderDetail>(lot).SecondarySplit);
            form.Close();
        }

        [Fact]
        public void GradingStationPushesAGradeToTheServer() {
            var day = DateTime.Today.AddDays(5);
            var lot = NewLot(day, 10);
            SecondOrderRpc.Insert(new SecondOrder_Detail { Number = 3, Time = DateTime.Now }, new SecondOrder { OrderDetail_ID = lot.ID, HotFadeNumber = 3, PlanNumber = 10 });
            var form = Open<WeighAndGrading.GradeFrom>(f => Field<UDatePicker>(f, "butcherTimeInput").Date = day);
            Handler(form, "syncBtn_Click");
            WaitFor(() => Row<GradeAndWeight>(form, "maoGridView", g => g.OrderDetail_ID == lot.ID) >= 0, "the lot's skinned heads");
            Touch(form, "maoGridView", Row<GradeAndWeight>(form, "maoGridView", g => g.OrderDetail_ID == lot.ID), -1);
            Touch(Field<Control>(form, "mbPanel").Controls["_3"]);
            Assert.Equal("1", Field<Label>(form, "alreadyLabel").Text);
            Assert.Equal("白条", Field<BindingList<GradeAndWeight_Detail>>(form, "details").First().Livestock_Name);
            WaitFor(() => Rows<Server.GradeAndWeight_Detail>("OrderDetail_ID", lot.ID).Any(), "the grade on the server");
            var grade = Rows<Server.GradeAndWeight_Detail>("OrderDetail_ID", lot.ID).Single();
            Assert.Equal((3L, "白条", (short)1, day), (grade.Livestock_ID, grade.Livestock_Name, grade.Technics, grade.Date));
            Handler(form, "syncBtn_Click");
            form.Close();
        }

        [Fact]
        public void CuttingStationPushesAWeighedRecord() {
            using (var scale = new Scale(F, "IND560", "12.50")) {
                SetConfig(typeof(SegmentationWeight.SegmentationWeightContext), new SegmentationWeight.SegmentationWeightConfig { WeightSet = "IND560", ComSet = scale.Port, RateSet = 9600, BitSet = 8, Format = "0.00", Discont = 0.5m });
                XmlUtil.SerializerObjToFile(new List<SegmentationWeight.SegmentationWeightGoodSet> { new SegmentationWeight.SegmentationWeightGoodSet { Goods_ID = 4, Goods_Name = "前腿", IsSelected = true } },
                    SegmentationWeight.SegmentationWeightGoodsSetForm.SegmentationWeightGoodsSetFileName);
                var form = Open<SegmentationWeight.SegmentationWeightForm>();
                Func<string, Control> button = text => form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).Single(c => c.Text == text);
                Touch(button("开始称重"));
                var weight = (Label)form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).First(c => c is Label);
                WaitFor(() => weight.Text == "12.50", "the weight on the display");
                Touch(button("前腿"));
                WaitFor(() => Rows<Server.SegmentationWeightRecord>("Goods_ID", 4L).Any(), "the record on the server");
                var record = Rows<Server.SegmentationWeightRecord>("Goods_ID", 4L).Single();
                Assert.Equal(("前腿", 12m), (record.Goods_Name, record.Weight));
                Assert.StartsWith(DateTime.Today.ToString("yyyyMMdd"), record.BarCode);
                Assert.Contains(record.BarCode, File.ReadAllText("LabelPrinter.txt"));
                form.Close();
            }
        }
    }
}
