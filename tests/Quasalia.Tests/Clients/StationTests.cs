/*
 * Runs the plant's floor stations end to end in one process. Floor starts the plant server on a
 * free local port and seeds one employee. It then points the client config, the JSON-RPC facade
 * and the working directory at that server and a temp folder, and logs in; Dispose undoes these
 * steps. StationTests shares that Floor as an xUnit class fixture. It opens each WinForms station
 * and drives it through private handlers and the controls' On methods by reflection, pumping
 * messages while station threads marshal results back. A python scale stub feeds weights, and a
 * timer answers boxes and dialogs. Each test reads the outcome back through a server session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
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
using WeighAndGrading;
using Server = QUASALIA.B3ClientService.BO;

namespace Quasalia.Tests.Clients {

    /// <summary>
    /// The plant server served on 127.0.0.1, and this process logged in to it as a floor program: the client config
    /// names the server and a local database, the launcher's login (BO) keeps the ticket for the RPCs. The stations'
    /// files (caches, goods set, logs) go to a temp folder, the working directory meanwhile.
    /// </summary>
    public sealed class Floor : IDisposable {

        /// <summary>
        /// This is the server under test. Its Session gives direct database access, used for
        /// seeding and for the tests' read-backs.
        /// </summary>
        public readonly PlantServer Server = new PlantServer();
        /// <summary>
        /// A new folder name per fixture instance, so two runs never share caches, goods files or
        /// the local database.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "quasalia-floor-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor changes the working directory, and restored in Dispose.
        /// </summary>
        readonly string mWorkingDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// Holds the facade's static URL from before this fixture, which may have been set by
        /// another test host; Dispose writes it back.
        /// </summary>
        readonly object mOtherFacade;
        /// <summary>
        /// RpcFacade keeps its URL in a private static field, so the fixture reads and writes it by
        /// reflection.
        /// </summary>
        static readonly FieldInfo FacadeUrl = typeof(RpcFacade).GetField("mUrl", BindingFlags.NonPublic | BindingFlags.Static);

        public Floor() {
            using (var session = Server.Session()) {
                // The only employee. The constructor's login uses this user name, and the weigh
                // test expects this role to resolve to the weigh form.
                session.Insert(new Server.EmpInfoTable { User_Name = "tester", Employee_ID = 31, Employee_Name = "检员", Role = "过磅员" });
                session.Commit();
            }
            // Serve takes the free port and returns the URL that both the client config and the
            // RPC facade then use.
            var url = Server.App.Serve(Quasalia.TestHost.WebApp.FreePort());
            // The stations run one after another in this process, and each closed station aborts its sync threads, a
            // request under way among them: its connection is never given back. One station a process would not notice.
            ServicePointManager.DefaultConnectionLimit = 100;
            Directory.CreateDirectory(Folder);
            // Stations write files relative to the working directory. The cutting tests therefore
            // read LabelPrinter.txt and the goods-set file by bare name from this folder.
            Environment.CurrentDirectory = Folder;
            var config = ButcherAppContext.Context.UrlConfig;
            config.ServerUrl = url;
            // The offline database sits in the fresh folder, so each fixture starts with no local
            // data.
            config.OfflineSqlConnection = Path.Combine(Folder, "local.db");
            // One JSON-RPC client per process: the JSON-RPC tests' host may hold it; it goes back to them afterwards.
            mOtherFacade = FacadeUrl.GetValue(null);
            // The field is cleared before Init, so the facade is set up for this fixture's URL.
            FacadeUrl.SetValue(null, null);
            RpcFacade.Init(url, "ButcherClient");
            // The login is an RPC through the facade just set up, so it must come after Init.
            LoginRpcUtil.Login("tester", "secret");
        }

        public void Dispose() {
            // A station left open by a failed test would keep its threads, and the runner, alive.
            foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
            FacadeUrl.SetValue(null, mOtherFacade);
            Environment.CurrentDirectory = mWorkingDirectory;
            Server.Dispose();
            // The server is disposed before the folder is deleted. A file still held open leaves
            // the folder behind, because the IOException is swallowed.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>Each station opened on the screen and its central job driven through the form's own handlers, then read back from the server.</summary>
    public class StationTests : IClassFixture<Floor> {

        readonly Floor F;

        public StationTests(Floor floor) {
            F = floor;
        }

        /// <summary>
        /// Reads a private instance field of the object's concrete type. A wrong name makes
        /// GetField return null and fails with a NullReferenceException, not an assertion.
        /// </summary>
        static T Field<T>(object form, string name) {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Calls a handler as the designer wires it, with the form as sender. Unwrapping
        /// TargetInvocationException lets Assert.Throws see the handler's own exception type and
        /// message.
        /// </summary>
        static void Handler(object form, string name, EventArgs e = null) {
            try {
                form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, new object[] { form, e ?? EventArgs.Empty });
            } catch (TargetInvocationException ex) {
                throw ex.InnerException;
            }
        }

        /// <summary>A touch on a button or another control: its Click event (or another one, such as a key or a grid cell).</summary>
        static void Touch(Control control, string e = "Click", EventArgs args = null) {
            Assert.NotNull(control);
            try {
                // Calling the protected On method raises the event, so every subscribed handler
                // runs, just as for a real touch.
                control.GetType().GetMethod("On" + e, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args ?? EventArgs.Empty });
            } catch (TargetInvocationException ex) {
                throw ex.InnerException;
            }
        }

        static void Press(Control pad, string digits) {
            // Each character names a pad key control called underscore plus the digit; "10"
            // touches _1 and then _0.
            foreach (var digit in digits) Touch(pad.Controls["_" + digit]);
        }

        /// <summary>A touch on a grid cell: the cell becomes current, then the grid's CellClick and CellContentClick handlers run.</summary>
        static void Touch(object form, string grid, int row, int column) {
            var view = Field<DataGridView>(form, grid);
            // A column of -1 means the first visible column.
            if (column < 0) column = view.Columns.Cast<DataGridViewColumn>().First(c => c.Visible).Index;
            // The current cell is set first, as a real click would set it, so handlers that read
            // the current row see this one.
            view.CurrentCell = view.Rows[row].Cells[column];
            var e = new DataGridViewCellEventArgs(column, row);
            // Only the handlers the form declares are called. If it declares neither, only the
            // current cell changes.
            foreach (var name in new[] { grid + "_CellClick", grid + "_CellContentClick" })
                if (form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance) != null) Handler(form, name, e);
        }

        static int Row<T>(object form, string grid, Func<T, bool> match) {
            // Matches on each row's bound item, so the grid must be bound to items of type T.
            // Returns -1 when no row matches.
            var row = Field<DataGridView>(form, grid).Rows.Cast<DataGridViewRow>().FirstOrDefault(r => match((T)r.DataBoundItem));
            return row == null ? -1 : row.Index;
        }

        static T Item<T>(object form, string grid, Func<T, bool> match) {
            // With no match, Row gives -1 and the row indexer throws, so callers use this only
            // once the row is known to be there.
            return (T)Field<DataGridView>(form, grid).Rows[Row(form, grid, match)].DataBoundItem;
        }

        /// <summary>Starts the form's refresh loop (its toggle button), waits for the row to show, and stops the loop.</summary>
        static int Refreshed<T>(object form, string toggle, string grid, Func<T, bool> match) {
            // The toggle is called twice: the first call starts the loop and the second stops it.
            // The row is then looked up afresh instead of reusing the index from the wait.
            Handler(form, toggle);
            WaitFor(() => Row(form, grid, match) >= 0, "the row in " + grid);
            Handler(form, toggle);
            return Row(form, grid, match);
        }

        /// <summary>Pumps the screen's messages (the stations' threads Invoke onto it) until the condition holds.</summary>
        static void WaitFor(Func<bool> condition, string what) {
            var watch = Stopwatch.StartNew();
            while (!condition()) {
                // After 30 seconds the test fails, with a message naming what it waited for.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "waited in vain for " + what);
                // This thread is the UI thread, so DoEvents runs the work the station threads
                // Invoke onto it. Without it the condition could never change.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        static T Open<T>(Action<T> before = null) where T : Form, IAfterLogin, new() {
            var form = new T();
            // The before action runs on the new form ahead of Generate, which is how tests set a
            // date picker before the form's first load.
            before?.Invoke(form);
            form.Generate().Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Dialogs being answered, which the answers of the boxes they show leave open.</summary>
        static readonly HashSet<Form> InHand = new HashSet<Form>();

        /// <summary>
        /// Runs an action that shows message boxes or dialogs, answered as the operator would: each message box is read
        /// and closed with the reply; another dialog is handled by <paramref name="dialog"/>, which closes it.
        /// </summary>
        static List<string> Answering(Action action, DialogResult reply = DialogResult.Cancel, Action<Form> dialog = null) {
            var seen = new List<string>();
            Exception failed = null;
            // A WinForms timer ticks on the UI thread even inside the modal loop a box runs, so a
            // tick can answer the box that the action is blocked on.
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 }) {
                timer.Tick += (s, e) => {
                    // The timer stops during its own tick, so it does not fire again while dialog
                    // runs the nested loops that a dialog's handling starts.
                    timer.Stop();
                    // Only modal forms not already in hand are taken. A dialog stays modal while
                    // its handler runs, and InHand keeps this tick from answering it as a box.
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !InHand.Contains(f)).ToList()) {
                        // Message boxes are told apart by their private msgbox_text field; any
                        // modal form without it counts as a dialog.
                        var text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(box);
                        if (text == null && dialog != null) {
                            InHand.Add(box);
                            // An exception cannot usefully leave a timer tick. So it is kept and
                            // the dialog is closed to let the action return; the exception is
                            // rethrown after the action with its original stack.
                            try { dialog(box); } catch (Exception ex) { failed = ex; box.Close(); }
                            InHand.Remove(box);
                            continue;
                        }
                        // With no dialog handler, a dialog is answered like a box, and its title
                        // is recorded in place of the text.
                        seen.Add(text ?? box.Text);
                        // Setting DialogResult on a modal form closes it and makes its ShowDialog
                        // return the reply.
                        box.DialogResult = reply;
                    }
                    timer.Start();
                };
                timer.Start();
                // The action runs on this thread, and the timer fires inside the modal loops the
                // action starts.
                action();
            }
            if (failed != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failed).Throw();
            return seen;
        }

        static void SetConfig(Type context, object config) {
            // Replaces a station context's private static _config, so the station uses the test's
            // scale model, port and format.
            context.GetField("_config", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, config);
        }

        T Load<T>(long id) {
            // Each read-back opens a fresh server session and sees what the client's RPCs have
            // committed.
            using (var session = F.Server.Session())
                return (T)session.Load(new DmoIdentity(typeof(T), id));
        }

        List<T> Rows<T>(string column, object value) {
            var query = new DmoQuery(typeof(T));
            // A single equality condition on one column.
            query.Where.Conditions.Add(DQCondition.EQ(column, value));
            using (var session = F.Server.Session())
                return session.ExecuteList(query).Cast<T>().ToList();
        }

        /// <summary>A weigh bill of today with its line, saved through the client's wrapper as 012 saves it.</summary>
        public static WeightBill NewBill(int heads) {
            var bill = new WeightBill { WeighTime = DateTime.Now, Supplier_ID = 5, Supplier_Name = "张三" };
            // Weight 800 is the gross of 1000 less the tare of 200, the same figures the weigh
            // station saves through its screen.
            bill.Details.Add(new WeightBill_Detail { Index = 1, Number = heads, MaoWeight = 1000, PiWeight = 200, Weight = 800 });
            // The empty list stands for the line's weighings. Callers read bill.ID after this
            // call, so the save fills it in.
            WeightBillRpc.UpdateOrInsert(bill, new List<WeightDetail>());
            return bill;
        }

        /// <summary>A lot of the day at the head of its order, of a new bill, in the given state.</summary>
        public static OrderDetail NewLot(DateTime day, int state) {
            // PlanNumber takes all 10 heads of the new bill.
            var lot = new OrderDetail { WeightBill_ID = NewBill(10).ID, Order = 1, PlanNumber = 10, Date = day };
            OrderDetailRpc.Insert(lot);
            // State 0 leaves the lot as inserted. Any other state is set afterwards; 10 is the
            // state the stunning test sees a started lot receive.
            if (state != 0) OrderDetailRpc.SetOrderState(lot.ID, state);
            return lot;
        }

        /// <summary>The scale stand-in on a pseudo-terminal linked into the temp folder; Weigh puts another weight on it.</summary>
        sealed class Scale : IDisposable {
            readonly Process mProcess;
            public readonly string Port;

            public Scale(Floor floor, string model, string weight, string mode = "") {
                // The port is a path inside the temp folder, not a COM name. The stub links its
                // pseudo-terminal there, and the station opens that path as its port.
                Port = Path.Combine(floor.Folder, "COM" + Guid.NewGuid().ToString("N").Substring(0, 6));
                // The model picks the stub's frame format, and mode passes extra flags such as
                // --once.
                mProcess = Process.Start(new ProcessStartInfo("python3", Root("stubs/Scale/scale.py") + " " + model + " --link " + Port + " " + mode) {
                    UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
                // Blocks until the stub writes its first line, so the constructor sends the first
                // weight only once the stub is up.
                mProcess.StandardOutput.ReadLine();
                Weigh(weight);
            }

            public void Weigh(string weight) {
                // Each line written to the stub's input is the next weight it reports.
                mProcess.StandardInput.WriteLine(weight);
                mProcess.StandardInput.Flush();
            }

            public void Dispose() {
                // The stub is killed and then awaited, so it is gone before the next test starts
                // its own.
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
            // A wrong password comes back as a plain Exception carrying the server's message, and
            // the fixture's earlier login stays usable for later tests.
            Assert.Equal("用户名或密码不正确", Assert.Throws<Exception>(() => LoginRpcUtil.Login("tester", "wrong")).Message);
            Assert.Equal(typeof(ButcherWeight.WeightForm), Stations.Find(ButcherAppContext.Context.UserConfig.Role, Path.GetDirectoryName(typeof(StationTests).Assembly.Location)));
            using (var scale = new Scale(F, "Xk3190D10", "1000")) {
                // The config is set before the form opens, with the model and port matching the
                // stub.
                SetConfig(typeof(ButcherWeight.WeightContext), new ButcherWeight.WeightSetting { WeightSet = "Xk3190D10", ComSet = scale.Port, RateSet = 9600, BitSet = 8, Format = "0.00" });
                var form = Open<ButcherWeight.WeightForm>();
                var weight = Field<Label>(form, "weightLabel");
                Handler(form, "createBtn_Click");
                Field<UComboBox>(form, "supplierSelect").Fill("张三", "5");
                // This click starts reading the scale; the second click, after saving, stops it.
                Handler(form, "enableCheckBox_Click");
                WaitFor(() => weight.Text == "1000.00", "the gross weight on the display");
                // Reads the displayed gross. The scale then changes to the tare reading.
                Handler(form, "readMaoBtn_Click");
                scale.Weigh("200");
                WaitFor(() => weight.Text == "200.00", "the tare on the display");
                var lines = Field<DataGridView>(form, "weightGrid");
                // The first line is made current before reading the tare.
                Touch(form, "weightGrid", 0, -1);
                Handler(form, "readPiBtn_Click");
                ((WeightBill_Detail)lines.Rows[0].DataBoundItem).Number = 10;
                // Answering collects the text of each box shown while saving, and the save
                // confirmation must be among them.
                Assert.Contains("保存成功！", Answering(() => Handler(form, "commitBtn_Click")));
                Handler(form, "enableCheckBox_Click");

                // Dmo holds the bill the form saved, with its ID set by the save.
                var id = Field<WeightBill>(form, "Dmo").ID;
                var listed = Item<WeightBillList>(form, "billGrid", b => b.ID == id);
                // The bill list shows 800, which is 1000 less 200, and marks the bill's weighing
                // as finished.
                Assert.Equal((800m, true), (listed.Weight, listed.FinishWeight));
                var bill = Load<Server.WeightBill>(id);
                Assert.Equal("张三", bill.Supplier_Name);
                var line = Rows<Server.WeightBill_Detail>("WeightBill_ID", id).Single();
                Assert.Equal((10, 1000m, 200m, 800m), (line.Number, line.MaoWeight, line.PiWeight, line.Weight));
                // One weighing is stored per read, gross first and tare second in ID order. The
                // format drops the trailing zeros.
                Assert.Equal(new[] { "毛重:1000", "皮重:200" }, Rows<Server.WeightDetail>("WeightBill_Detail_ID", line.ID).OrderBy(r => r.ID).Select(r => r.Type + ":" + r.Weight.ToString("0.##")));
                form.Close();
            }
        }

        [Fact]
        public void InspectionStationRecordsQualityAndSchedulesTheBill() {
            var bill = NewBill(10).ID;
            var form = Open<QualityAndOrder.QualityOrderForm>();
            // Waits for the new bill to appear in the bill grid and then selects its row.
            Touch(form, "weightBillGrid", Refreshed<HouseAndSanctionList>(form, "syncBtn_Click", "weightBillGrid", b => b.ID == bill), -1);
            var pad = Field<Control>(form, "keyBoardPanel");
            Press(pad, "10");
            // Grade button _2 and pen button _11 become HogGrade_ID 2 and LiveColonyHouse_ID 11 on
            // the saved bill.
            Touch(Field<List<Button>>(form, "hogGradeBtn").Single(b => b.Name == "_2"));
            Touch(Field<List<Button>>(form, "houseBtn").Single(b => b.Name == "_11"));
            var defects = Field<DataGridView>(form, "sanctionGrid");
            // Focusing the defect grid makes the pad type into its current cell, so row 0, column
            // 1 receives 2.
            Touch(defects, "GotFocus");
            defects.CurrentCell = defects.Rows[0].Cells[1];
            Press(pad, "2");
            Assert.Contains("提交成功！", Answering(() => Handler(form, "commitBtn_Click")));
            Assert.True(Item<HouseAndSanctionList>(form, "weightBillGrid", b => b.ID == bill).AlreadyHouse);
            var saved = Load<Server.WeightBill>(bill);
            // Inspector_Name comes from the employee the fixture seeded and logged in as.
            Assert.Equal((2L, "1号圈", "检员"), (saved.HogGrade_ID, saved.HouseNames, saved.Inspector_Name));
            Assert.Equal(11L, Rows<Server.WeightBill_HouseDetail>("WeightBill_ID", bill).Single().LiveColonyHouse_ID);
            var defect = Rows<Server.WeightBill_SanctionDetail>("WeightBill_ID", bill).Single();
            Assert.Equal((7L, 2), (defect.Sanction_ID.Value, defect.Number.Value));

            // Tab 2: the inspected bill goes into today's slaughter order with all its heads.
            Field<TabControl>(form, "uTabControl1").SelectedIndex = 1;
            var pending = Refreshed<NeedOrderEntity>(form, "tab2SyncBtn_Click", "preOrderGrid", n => n.WeightBill_ID == bill);
            // A click on the second-last column of the pending grid schedules the bill.
            Touch(form, "preOrderGrid", pending, Field<DataGridView>(form, "preOrderGrid").ColumnCount - 2);
            var lot = Rows<Server.OrderDetail>("WeightBill_ID", bill).Single();
            // The lot takes all 10 heads, today's date and the pen name given at inspection.
            Assert.Equal((10, DateTime.Today, "1号圈"), (lot.PlanNumber, lot.Date, lot.LiveColonyHouse_Name));
            Assert.Equal(10, Item<OrderDetail>(form, "orderGrid", l => l.ID == lot.ID).PlanNumber);
            form.Close();
        }

        [Fact]
        public void StunningStationStartsALot() {
            var day = DateTime.Today.AddDays(3);
            var lot = NewLot(day, 0).ID;
            // The date is set before Generate, so the first sync lists that day's lots.
            var form = Open<OrderConfirm.OrderConfirmForm>(f => Field<UDatePicker>(f, "uDatePicker1").Date = day);
            // A click on the second-last column starts the lot.
            Touch(form, "orderGrid", Refreshed<OrderDetail>(form, "syncBtn_Click", "orderGrid", l => l.ID == lot), Field<DataGridView>(form, "orderGrid").ColumnCount - 2);
            // Starting the lot moves its state from 0 to 10.
            Assert.Equal(10, Load<Server.OrderDetail>(lot).OrderState);
            // After the start, the same cell shows different button text.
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
            // The refused entry leaves the count at 6 both on screen and on the server.
            Assert.Equal(6, Item<SecondOrder>(form, "secondOrderGridView", o => o.OrderDetail_ID == lot).HotFadeNumber);
            var count = Rows<Server.SecondOrder>("OrderDetail_ID", lot).Single();
            Assert.Equal(6, count.HotFadeNumber);
            // The single accepted entry of 6 heads becomes one detail line.
            Assert.Equal(6, Rows<Server.SecondOrder_Detail>("SecondOrder_ID", count.ID).Single().Number);
            // Entering scalded heads marks the lot as split on the server.
            Assert.True(Load<Server.OrderDetail>(lot).SecondarySplit);
            form.Close();
        }

        [Fact]
        public void GradingStationPushesAGradeToTheServer() {
            var day = DateTime.Today.AddDays(5);
            var lot = NewLot(day, 10);
            // The test records 3 of the 10 planned heads as scalded directly through the RPC, so
            // the grading grid has heads to grade.
            SecondOrderRpc.Insert(new SecondOrder_Detail { Number = 3, Time = DateTime.Now }, new SecondOrder { OrderDetail_ID = lot.ID, HotFadeNumber = 3, PlanNumber = 10 });
            var form = Open<WeighAndGrading.GradeFrom>(f => Field<UDatePicker>(f, "butcherTimeInput").Date = day);
            Handler(form, "syncBtn_Click");
            WaitFor(() => Row<GradeAndWeight>(form, "maoGridView", g => g.OrderDetail_ID == lot.ID) >= 0, "the lot's skinned heads");
            Touch(form, "maoGridView", Row<GradeAndWeight>(form, "maoGridView", g => g.OrderDetail_ID == lot.ID), -1);
            // Grade key _3 gives Livestock 3 and Technics 1, asserted below.
            Touch(Field<Control>(form, "mbPanel").Controls["_3"]);
            Assert.Equal("1", Field<Label>(form, "alreadyLabel").Text);
            Assert.Equal("白条", Field<BindingList<GradeAndWeight_Detail>>(form, "details").First().Livestock_Name);
            // The grade reaches the server asynchronously, so the test waits for it.
            WaitFor(() => Rows<Server.GradeAndWeight_Detail>("OrderDetail_ID", lot.ID).Any(), "the grade on the server");
            var grade = Rows<Server.GradeAndWeight_Detail>("OrderDetail_ID", lot.ID).Single();
            Assert.Equal((3L, "白条", (short)1, day), (grade.Livestock_ID, grade.Livestock_Name, grade.Technics, grade.Date));
            Handler(form, "syncBtn_Click");
            form.Close();
        }

        [Fact]
        public void CuttingStationPushesAWeighedRecord() {
            using (var scale = new Scale(F, "IND560", "12.50")) {
                // The record's weight of 12 is the 12.50 reading less this Discont of 0.5.
                SetConfig(typeof(SegmentationWeight.SegmentationWeightContext), new SegmentationWeight.SegmentationWeightConfig { WeightSet = "IND560", ComSet = scale.Port, RateSet = 9600, BitSet = 8, Format = "0.00", Discont = 0.5m });
                // Writes the goods-set file the station reads from the working directory, with one
                // selected goods whose button is then touched.
                XmlUtil.SerializerObjToFile(new List<SegmentationWeight.SegmentationWeightGoodSet> { new SegmentationWeight.SegmentationWeightGoodSet { Goods_ID = 4, Goods_Name = "前腿", IsSelected = true } },
                    SegmentationWeight.SegmentationWeightGoodsSetForm.SegmentationWeightGoodsSetFileName);
                var form = Open<SegmentationWeight.SegmentationWeightForm>();
                // Buttons are found by their text one level below the form's own controls.
                Func<string, Control> button = text => form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).Single(c => c.Text == text);
                Touch(button("开始称重"));
                // The first label at that depth is taken as the weight display.
                var weight = (Label)form.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).First(c => c is Label);
                WaitFor(() => weight.Text == "12.50", "the weight on the display");
                Touch(button("前腿"));
                WaitFor(() => Rows<Server.SegmentationWeightRecord>("Goods_ID", 4L).Any(), "the record on the server");
                var record = Rows<Server.SegmentationWeightRecord>("Goods_ID", 4L).Single();
                Assert.Equal(("前腿", 12m), (record.Goods_Name, record.Weight));
                Assert.StartsWith(DateTime.Today.ToString("yyyyMMdd"), record.BarCode);
                // The record's bar code begins with today's date and is also written to the label
                // printer's text file in the working directory.
                Assert.Contains(record.BarCode, File.ReadAllText("LabelPrinter.txt"));
                form.Close();
            }
        }
        [Fact]
        public void WeighStationPrintsTheBillByItsTemplate() {
            // 打印 (WPF, which Mono lacks) hands the bill's print data to GarlaLin with the template, which WPF finds beside
            // the program (the site of origin); the template names what the renderer looks up, over the print data's own properties.
            var data = WeightBillRpc.GetPrintWeightBill(NewBill(10).ID);
            Assert.Equal(("张三", 10), (data.Supplier_Name, data.Number));
            var template = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WeightBillPrint.xaml"));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml", q = "clr-namespace:GarlaLin.Blocks;assembly=GarlaLin";
            Func<string, XElement> named = name => template.Descendants().Single(e => (string)e.Attribute(x + "Name") == name);
            Assert.Equal("Section", named("pagesection").Name.LocalName);
            var table = named("enablepaging");
            // The paging table is a QuasaliaTable directly inside the page section, fed by the
            // print data's Details collection.
            Assert.Equal((q + "QuasaliaTable", "Details", named("pagesection")), (table.Name, (string)table.Attribute("QuasaliaDetailCollectionFieldName"), table.Parent));
            // The number of rows per page must be positive.
            Assert.True((int)table.Attribute("QuasaliaPerRowPage") > 0);
            Assert.Equal(new[] { "BorderedCell TableCell", "BorderedTable Table" }, template.Descendants().Where(e => e.Name.LocalName == "Style").Select(e => e.Attribute(x + "Key").Value + " " + e.Attribute("TargetType").Value));
            // The renderer puts each info block's table before the block after it, and each table after the block before it.
            Assert.All(template.Descendants(q + "QuasaliaInfo"), e => Assert.Equal(q + "QuasaliaPlaceholder", ((XElement)e.NextNode).Name));
            Assert.Equal(q + "QuasaliaPlaceholder", ((XElement)table.PreviousNode).Name);
            var fields = template.Descendants(q + "QuasaliaInfoField").ToList();
            // There are fifteen info fields, each naming a PrintWeightBill property and a print
            // label.
            Assert.Equal(15, fields.Count);
            Assert.All(fields, f => Assert.True(typeof(PrintWeightBill).GetProperty((string)f.Attribute("QuasaliaFieldName")) != null && (string)f.Attribute("QuasaliaPrintName") != null, f.ToString()));
            // The detail line type is taken from the return type of the collection's Find method,
            // because Details' element type is not named here.
            var line = typeof(PrintWeightBill).GetProperty("Details").PropertyType.GetMethod("Find").ReturnType;
            Assert.All(table.Descendants(q + "QuasaliaColumn"), c => Assert.True(line.GetProperty((string)c.Attribute("QuasaliaFieldName")) != null && (string)c.Attribute("QuasaliaHeaderText") != null, c.ToString()));
        }

        [Fact]
        public void CuttingStationChoosesItsGoodsOnANewStation() {
            using (var session = F.Server.Session()) {
                // A goods set for the cutting client with three goods. Their IDs 21 to 23 differ
                // from the goods 4 used by the other cutting test.
                var set = new Server.ClientGoodsSet { Name = "分割品", ApplyClient = "分割" };
                foreach (var goods in new[] { (21L, "后腿"), (22L, "里脊"), (23L, "排骨") })
                    set.Details.Add(new Server.ClientGoodsSet_Detail { Goods_ID = goods.Item1, Goods_Name = goods.Item2 });
                session.Insert(set);
                session.Commit();
            }
            var file = SegmentationWeight.SegmentationWeightGoodsSetForm.SegmentationWeightGoodsSetFileName;
            // Removing the local goods file leaves the station with no goods chosen, as on a new
            // station.
            File.Delete(file);
            var form = Open<SegmentationWeight.SegmentationWeightForm>();
            Func<Control, IEnumerable<Control>> all = null;
            // Recursive over all descendants, because the dialog's buttons sit in nested panels.
            all = parent => parent.Controls.Cast<Control>().SelectMany(c => all(c).Concat(new[] { c }));
            Func<Control, string, Control> button = (parent, text) => all(parent).Single(c => c is Button && c.Text == text);
            // The configuration dialog is handled inside Answering: pick the set, choose two of
            // its three goods, then save.
            Answering(() => Touch(button(form, "产品配置")), dialog: goodsForm => {
                Touch(button(goodsForm, "分割品"));
                Touch(button(goodsForm, "后腿"));
                Touch(button(goodsForm, "排骨"));
                Touch(button(goodsForm, "保存"));
            });
            // Only the two touched goods are marked selected in the saved file, in the set's
            // order.
            Assert.Equal(new[] { "后腿", "排骨" }, XmlUtil.DeserializeFromFile<List<SegmentationWeight.SegmentationWeightGoodSet>>(file).Where(g => g.IsSelected).Select(g => g.Goods_Name));
            // A goods touched before the scale gives a steady weight records nothing.
            Assert.Equal("没有稳定的重量", Assert.Throws<Exception>(() => Touch(button(form, "排骨"))).Message);
            // The refused touch leaves no record for that goods on the server.
            Assert.Empty(Rows<Server.SegmentationWeightRecord>("Goods_ID", 23L));
            form.Close();
        }
        /// <summary>The grading station open on a day with a started lot of 3 scalded and 7 skinned heads, the skinned lot chosen.</summary>
        GradeFrom Grading(DateTime day, OrderDetail lot, Action<GradeFrom> unsynced = null) {
            // Inserts 3 scalded heads of the 10 planned through the RPC.
            SecondOrderRpc.Insert(new SecondOrder_Detail { Number = 3, Time = DateTime.Now }, new SecondOrder { OrderDetail_ID = lot.ID, HotFadeNumber = 3, PlanNumber = 10 });
            var form = Open<GradeFrom>(f => Field<UDatePicker>(f, "butcherTimeInput").Date = day);
            // The unsynced action runs on the open form before its first sync.
            unsynced?.Invoke(form);
            Handler(form, "syncBtn_Click");
            WaitFor(() => Row<GradeAndWeight>(form, "maoGridView", g => g.OrderDetail_ID == lot.ID) >= 0, "the lot's skinned heads");
            // Selects the lot's row once the sync has shown it.
            Touch(form, "maoGridView", Row<GradeAndWeight>(form, "maoGridView", g => g.OrderDetail_ID == lot.ID), -1);
            return form;
        }

        [Fact]
        public void GradingStationMakesOneRecordOfEachWeighing() {
            var day = DateTime.Today.AddDays(6);
            var lot = NewLot(day, 10);
            // Starting to weigh before any sync shows exactly one box asking for a sync first.
            var form = Grading(day, lot, unsynced => Assert.Equal(new[] { "请先同步数据" }, Answering(() => Handler(unsynced, "btnStartWeight_Click"))));
            var display = Field<Label>(form, "lblChengZhong");
            // Reads back the weighings the station stored locally for the day, with the other
            // filters left null.
            Func<List<decimal?>> weighings = () => LocalGradeAndWeightBL.GetGradeAndWeightDetails(day, null, null, null).Select(d => d.Weight).ToList();
            // Read mode 0: each reading is a weighing; the indicator sends each steady weight once.
            using (var scale = new Scale(F, "Xk3190D10", "0", "--once")) {
                SetConfig(typeof(GradeContext), new GradeConfig { WeightSet = "Xk3190D10", ComSet = scale.Port, RateSet = 9600, BitSet = 8, Format = "0.00" });
                Handler(form, "btnStartWeight_Click");
                try {
                    scale.Weigh("85.40");
                    scale.Weigh("0");
                    // After 85.40 and then an empty scale, there is exactly one weighing and the
                    // display is back at 0.00.
                    WaitFor(() => weighings().Count == 1 && display.Text == "0.00", "the weighing, then the empty scale");
                } finally {
                    // Stops reading in finally, so a failed wait does not leave the reader running
                    // when the stub is killed.
                    Handler(form, "btnStopWeight_Click");
                }
            }
            // Read mode 1: continuous readings between the bounds make one weighing (their commonest steady value), closed by the empty scale.
            using (var scale = new Scale(F, "IND560", "0")) {
                // The bounds of 20 to 200 take in both readings.
                SetConfig(typeof(GradeContext), new GradeConfig { WeightSet = "IND560", ComSet = scale.Port, RateSet = 9600, BitSet = 8, Format = "0.00", WeightType = 1, MinWeight = 20, MaxWeight = 200 });
                Handler(form, "btnStartWeight_Click");
                try {
                    scale.Weigh("88.10?");
                    scale.Weigh("90.20");
                    WaitFor(() => display.Text == "90.20", "the steady weight");
                    // Gives the stub time to repeat the steady reading before the scale empties.
                    Thread.Sleep(300);
                    scale.Weigh("0");
                    WaitFor(() => weighings().Count == 2, "the second weighing");
                } finally {
                    // The station's reader would fail on the scale's closed line.
                    Handler(form, "btnStopWeight_Click");
                }
            }
            // Both weighings appear, in the order they were made.
            Assert.Equal(new decimal?[] { 85.40m, 90.20m }, weighings());
            var grade = Field<Control>(form, "mbPanel").Controls["_3"];
            // Two touches of grade key _3 produce two server records, which come back in Index
            // order with the two weights.
            Touch(grade);
            Touch(grade);
            WaitFor(() => Rows<Server.GradeAndWeight_Detail>("OrderDetail_ID", lot.ID).Count == 2, "both weighings graded on the server");
            Assert.Equal(new decimal?[] { 85.40m, 90.20m }, Rows<Server.GradeAndWeight_Detail>("OrderDetail_ID", lot.ID).OrderBy(d => d.Index).Select(d => d.Weight));
            form.Close();
        }

        [Fact]
        public void GradingDataCheckMovesARecordToAnotherLot() {
            var day = DateTime.Today.AddDays(7);
            OrderDetail first = NewLot(day, 0), second = NewLot(day, 0);
            OrderDetailRpc.SetOrderState(first.ID, 10);
            OrderDetailRpc.SetOrderState(second.ID, 10);
            var form = Grading(day, first);
            Touch(Field<Control>(form, "mbPanel").Controls["_3"]);
            WaitFor(() => Rows<Server.GradeAndWeight_Detail>("OrderDetail_ID", first.ID).Any(), "the grade on the server");
            // The second lot's Order number, which is the target of the move.
            var order = OrderDetailRpc.GetOrderDetail(day).Single(l => l.ID == second.ID).Order;

            var check = new DataConfirm();
            Field<UDatePicker>(check, "uDatePicker1").Date = day;
            check.Show();
            Handler(check, "leftBtn_Click");
            // Grading on the check screen before a record is chosen is refused.
            Assert.Equal("请选择修改的记录", Assert.Throws<Exception>(() => Touch(Field<Control>(check, "mbPanel").Controls["_3"])).Message);
            // Selects the other lot's row, the first lot, where the graded record sits.
            Touch(check, "orderGridView", Row<DataConfirmList>(check, "orderGridView", l => l.Order != order), -1);
            var row = Row<GradeAndWeight_Detail>(check, "weightGrid", d => d.OrderDetail_ID == first.ID);
            // A click on column 4 opens a number pad, where the second lot's order number is typed
            // and confirmed.
            Answering(() => Touch(check, "weightGrid", row, 4), dialog: pad => {
                ((NumberPad)pad).Press(order.ToString());
                ((NumberPad)pad).Press("确定");
            });
            // A click on the last column of the edited row. The move reaches the server
            // asynchronously, and the test waits for it below.
            Touch(check, "weightGrid", row, Field<DataGridView>(check, "weightGrid").ColumnCount - 1);
            check.Close();
            WaitFor(() => Rows<Server.GradeAndWeight_Detail>("OrderDetail_ID", second.ID).Any(), "the record in the other lot on the server");
            // The record now belongs to the second lot and carries its order number, and the first
            // lot has none left.
            Assert.Equal(order, Rows<Server.GradeAndWeight_Detail>("OrderDetail_ID", second.ID).Single().Order);
            Assert.Empty(Rows<Server.GradeAndWeight_Detail>("OrderDetail_ID", first.ID));
            form.Close();
        }
        [Fact]
        public void StunningStationMakesALotOfAScannedHurrySlip() {
            var day = DateTime.Today.AddDays(8);
            var lot = NewLot(day, 0).ID;
            bool repeat;
            // A hurry slip for 2 heads from a new 10-head bill. The out flag repeat is not read.
            var slip = OrderDetailRpc.InsertHurryRecord(new SelectHurryList { WeightBill_ID = NewBill(10).ID, WeightNumber = 10, HurryNumber = 2 }, out repeat);
            var form = Open<OrderConfirm.OrderConfirmForm>(f => Field<UDatePicker>(f, "uDatePicker1").Date = day);
            // The scanner types the slip's code, "s{ID}e", as keys.
            Action scan = () => {
                // Digits map to keys D0 to D9, and letters map to their upper-case key codes.
                foreach (var c in "s" + slip.ID + "e") Touch(form, "KeyUp", new KeyEventArgs(char.IsDigit(c) ? Keys.D0 + (c - '0') : (Keys)char.ToUpper(c)));
            };
            // A scan before any sync is refused.
            Assert.Equal("请先同步数据", Assert.Throws<Exception>(scan).Message);
            Refreshed<OrderDetail>(form, "syncBtn_Click", "orderGrid", l => l.ID == lot);
            scan();
            var made = Rows<Server.OrderDetail>("WeightBill_ID", slip.WeightBill_ID).Single();
            // The new lot is a hurry lot of 2 heads on the picker's day, numbered 2 after the
            // existing lot at order 1.
            Assert.Equal((true, 2, day, 2), (made.IsHurryButcher, made.PlanNumber, made.Date, made.Order));
            // The slip records the lot it became.
            Assert.Equal(made.ID, Load<Server.HurryRecord>(slip.ID).ToOrderDetail_ID);
            Assert.True(Row<OrderDetail>(form, "orderGrid", l => l.ID == made.ID) >= 0);
            // Scanning the same slip again is refused.
            Assert.Equal("该条码已插入过，不能重复插入", Assert.Throws<Exception>(scan).Message);
            form.Close();
        }

        [Fact]
        public void ScaldingDetailViewTakesBackCountsUntilClosed() {
            var day = DateTime.Today.AddDays(9);
            var lot = NewLot(day, 10).ID;
            var form = Open<ButcherOrder.ButcherOrderForm>(f => Field<UDatePicker>(f, "uDatePicker1").Date = day);
            var row = Refreshed<SecondOrder>(form, "syncBtn_Click", "secondOrderGridView", o => o.OrderDetail_ID == lot);
            Touch(form, "secondOrderGridView", row, -1);
            // Three entries of 2, 3 and 4 heads, making 9 of the 10 planned.
            foreach (var heads in new[] { "2", "3", "4" }) {
                Press(Field<Control>(form, "keyPanel"), heads);
                Handler(form, "okBtn_Click");
            }
            // A click on the last column opens the view of that lot's entries.
            Answering(() => Touch(form, "secondOrderGridView", row, Field<DataGridView>(form, "secondOrderGridView").ColumnCount - 1), dialog: view => {
                var lines = Field<DataGridView>(view, "_grid");
                // The delete button sits in the last column of the first line.
                Action delete = () => Touch(lines, "CellContentClick", new DataGridViewCellEventArgs(lines.ColumnCount - 1, 0));
                // The first delete is declined with the default Cancel, so the 2-head line stays
                // and the next call asks the same question.
                Assert.Equal(new[] { "确定删除 2 头？" }, Answering(delete));
                Assert.Equal(new[] { "确定删除 2 头？" }, Answering(delete, DialogResult.OK));
                // Confirmed again, this delete removes the next first line, the 3-head one,
                // leaving only 4.
                Answering(delete, DialogResult.OK);
                // The view stays open after the deletes, with DialogResult still None.
                Assert.Equal((1, DialogResult.None), (lines.RowCount, view.DialogResult));
                view.Close();
            });
            // Of the 9 heads, removing 2 and 3 leaves 4, both on screen and on the server.
            Assert.Equal(4, Item<SecondOrder>(form, "secondOrderGridView", o => o.OrderDetail_ID == lot).HotFadeNumber);
            var count = Rows<Server.SecondOrder>("OrderDetail_ID", lot).Single();
            Assert.Equal(4, count.HotFadeNumber);
            Assert.Equal(new[] { 4 }, Rows<Server.SecondOrder_Detail>("SecondOrder_ID", count.ID).Select(d => d.Number));
            form.Close();
        }
    }
}
