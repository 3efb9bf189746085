/*
 * Runs a grading station: weights read from a serial scale become local records, and the operator
 * attaches a grade, technique and slaughter order to each one with a button. Weighed records that
 * have no grade yet wait in a queue. A grade button grades the oldest waiting record, or creates a
 * zero-weight record when none is waiting. Selecting a history row switches the grade, deduction,
 * drop and print buttons to editing that row instead. The sync button must be pressed before
 * grading or weighing, because both need the record list it loads. Background threads refresh the
 * order grids from the server and push local changes every two seconds, with XML caches used when
 * offline.
 */
using BO;
using BO.BO.BaseInfo;
using BO.BO.Bill;
using BO.Utils;
using BO.Utils.BillRpc;
using Forks.EnterpriseServices.DomainObjects2;
using QUASALIA.WinFormControl;
using QUASALIA.WinFormControl.WeightDataFormat;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;

namespace WeighAndGrading
{
    public class GradeFrom : Form,IAfterLogin
    {
        /// <summary>
        /// Static lock object shared by every instance of the form. It serializes AddDetail,
        /// AddWeightDetail and deletion, because all three change the record list, the waiting
        /// queue and maxIndex.
        /// </summary>
        private static object _obj=new object();
        /// <summary>
        /// Relative folder, so it resolves against the process working directory. It holds the
        /// grade and deduction XML caches and the deduction change marker file.
        /// </summary>
        public const string DATA_PATH = "G_A_W_Data";
        /// <summary>
        /// Technique codes carried in Item3 of a grade button's tuple and stored in a record's
        /// Technics. Any value other than TANG_TECH is treated as the 毛剥 side.
        /// </summary>
        private const short TANG_TECH = 0;
        private const short MAO_TECH = 1;
        private delegate void InvokeHandler();

        /// <summary>
        /// Server order lists for each technique. Refresh threads replace them wholesale, and the
        /// grids bind sorted copies of them.
        /// </summary>
        private List<GradeAndWeight> tangList;
        private List<GradeAndWeight> maoList;
        /// <summary>
        /// History records for the chosen date, as loaded by syncBtn_Click. It stays null until the
        /// first sync, which is what the "请先同步数据" checks test. New records are inserted at index 0.
        /// </summary>
        private BindingList<GradeAndWeight_Detail> details;
        private string discontPath;
        /// <summary>
        /// Last result of the server reachability test. AddLivestockBtn and BuildDiscontPanel read
        /// it to choose between RPC and the XML cache.
        /// </summary>
        private bool connection;
        private SerialPort weightPort;
        /// <summary>
        /// Highest record Index seen this session. It is seeded from the first loaded record and
        /// pre-incremented before each new record.
        /// </summary>
        private int maxIndex;
        /// <summary>
        /// Weighed records with no technique yet, oldest first. AddDetail dequeues from it, and
        /// ResetQueue rebuilds it from the head of details.
        /// </summary>
        private readonly ConcurrentQueue<GradeAndWeight_Detail> noLivestockList;
        /// <summary>
        /// Toggled by each sync button press. When true, the date picker is locked so the running
        /// refresh threads keep querying the same date.
        /// </summary>
        private bool onWorking;
        private Thread syncTangGrid;
        private Thread syncMaoGrid;
        private Thread syncDetailGrid;
        private Thread syncToServer;
        /// <summary>
        /// Frame parser chosen in OpenSerialPort from the configured scale model. InQuery uses its
        /// begin char, end char, length and ParseAscii.
        /// </summary>
        private IDataFormat _dataFormat;
        private Thread _inQueryThread;
        /// <summary>
        /// Loop flag for InQuery. It must be set before the read thread starts, and DisableWeight
        /// clears it so the loop exits before any abort.
        /// </summary>
        private bool _mainProcessIsRun;
        /// <summary>
        /// Accumulates the characters of one scale frame between the begin char and the end char.
        /// Only the read thread touches it.
        /// </summary>
        private readonly StringBuilder _dataStrBuilder;
        /// <summary>
        /// History record currently selected for editing. While it is non-null, grade, deduction,
        /// drop and print buttons act on it instead of creating or dequeuing a record.
        /// </summary>
        private GradeAndWeight_Detail modifyDetail;
        /// <summary>
        /// Selected order row per technique. It is re-pointed by OrderDetail_ID after each rebind,
        /// because the refreshed lists hold new objects.
        /// </summary>
        private GradeAndWeight tangEntity;
        private GradeAndWeight maoEntity;
        /// <summary>
        /// Composite format used to display and round weights. It defaults to two decimals, is
        /// overridden from config when the port opens, and is reset on stop.
        /// </summary>
        private string format;
        /// <summary>
        /// Deduction button armed while no row is selected. The next AddDetail subtracts its Tag
        /// from the record's weight and then disarms it.
        /// </summary>
        private Button disBtn;
        private readonly Color btnSelectForeColor;
        private readonly Color btnSelectBackColor;
        private Color btnUnSelectForeColor;
        private Color btnUnSelectBackColor;
        /// <summary>
        /// Row index of the first visible row per grid, set by the custom scroll bars. -1 means no
        /// scroll position to restore after a rebind.
        /// </summary>
        private int tangRoll;
        private int maoRoll;
        private int rightRoll;

        /// <summary>
        /// Groups scale readings into batches, one per load on the scale. It picks the most
        /// frequent settled reading of each batch as that load's weight. Its state is static, so it
        /// is shared across form instances.
        /// </summary>
        private class WeighAvgControl
        {
            /// <summary>
            /// Completed batches waiting to be read by TryGetValue. Each is a list of (weight,
            /// isStatic) pairs.
            /// </summary>
            private static ConcurrentQueue<List<Tuple<decimal, bool>>> mWeighList =
                new ConcurrentQueue<List<Tuple<decimal,bool>>>();

            /// <summary>
            /// Batch currently being filled. Add swaps in a fresh list when it closes this one.
            /// </summary>
            private static List<Tuple<decimal, bool>> _list=new List<Tuple<decimal, bool>>();

            /// <summary>
            /// Dequeues one closed batch and keeps only readings flagged static. It returns the
            /// value that occurs most often among them. Example:
            /// (101.2,false),(101.5,true),(101.5,true),(101.4,true) gives 101.5. On equal counts,
            /// the value seen first wins, since GroupBy keeps first-occurrence order and
            /// OrderByDescending is stable. A batch with no static reading is consumed and yields
            /// false.
            /// </summary>
            public static bool TryGetValue(out decimal result)
            {
              
                if (mWeighList.TryDequeue(out var list))
                {
                    IEnumerable<decimal> values =list.Where(x => x.Item2).Select(x => x.Item1);
                    IEnumerable<IGrouping<decimal, decimal>> query = values.GroupBy(x => x);
                    IGrouping<decimal, decimal> grouping = query.OrderByDescending(x => x.Count()).FirstOrDefault();
                    if (grouping != null)
                    {
                        result = grouping.Key;
                        return true;
                    }
             
                    result = 0;
                    return false;
                }

                result = 0;
                return false;
            }

            /// <summary>
            /// A reading inside [MinWeight, MaxWeight] extends the open batch. Any reading outside
            /// that range, such as the empty scale's zero, closes a non-empty batch and queues it.
            /// Repeated out-of-range readings do nothing more, because the open batch is then
            /// empty.
            /// </summary>
            public static void Add(decimal value,bool isStatic)
            {
                if ( value>= GradeContext.Config.MinWeight)
                {
                    if (value<=GradeContext.Config.MaxWeight)
                    {
                        _list.Add(new Tuple<decimal, bool>(value, isStatic));
                        return;
                    }
                }

                if (_list.Count > 0)
                {
                    mWeighList.Enqueue(_list);
                    _list=new List<Tuple<decimal, bool>>();
                } 
            }
        }

        /// <summary>
        /// Role label this form reports through IAfterLogin.
        /// </summary>
        public string RoleName { get { return "定级员"; } }

        /// <summary>
        /// Entry point used after login. It throws with a message if the offline database
        /// connection string is empty or fails its test; otherwise it returns this already
        /// constructed form.
        /// </summary>
        public Form Generate()
        {
            if (string.IsNullOrEmpty(ButcherAppContext.Context.UrlConfig.OfflineSqlConnection))
            {
                throw new Exception("请先设置离线数据库并保存");
            }
            if (!LocalDmoSession.ConnectionTest())
            {
                throw new Exception("离线数据库连接失败");
            }

            return this;
        }

        public GradeFrom()
        {
            // Path of the deduction cache, shared by BuildDiscontPanel and SyncDiscontToSever.
            discontPath = Path.Combine(DATA_PATH, "Disconts.xml");
            _dataStrBuilder = new StringBuilder();
            format = "{0:0.00}";
            btnSelectForeColor = Color.FromArgb(255, 255, 255);
            btnSelectBackColor = Color.FromArgb(66, 163, 218);
            btnUnSelectForeColor = SystemColors.ControlText;
            btnUnSelectBackColor = Color.FromArgb(225, 225, 225);
            // No saved scroll row yet for any of the three grids.
            tangRoll = -1;
            maoRoll = -1;
            rightRoll = -1;
            // Designer controls must exist before the grid, date and panel settings below touch
            // them.
            InitializeComponent();

            butcherTimeInput.Date = DateTime.Today;
            // Columns are fixed in the designer and map to properties by DataPropertyName, so
            // automatic columns are turned off.
            tangGridView.AutoGenerateColumns = false;
            tangGridView.DataSource = null;
            maoGridView.AutoGenerateColumns = false;
            maoGridView.DataSource = null;
            historyGrid.AutoGenerateColumns = false;
            historyGrid.DataSource = null;

            tangList = new List<GradeAndWeight>();
            maoList = new List<GradeAndWeight>();
            noLivestockList = new ConcurrentQueue<GradeAndWeight_Detail>();

            if (!Directory.Exists(DATA_PATH))
            {
                Directory.CreateDirectory(DATA_PATH);
            }

            // Initial reachability comes from the user config. The two builders below depend on
            // it, because neither runs a live connection test on first load.
            connection = ButcherAppContext.Context.UserConfig.Connection;
            AddLivestockBtn();
            BuildDiscontPanel(true);
            weightPort = new SerialPort();
            // Stops the scale reader and aborts whichever worker threads are still running when
            // the form closes, so none keeps calling Invoke on a closed form.
            FormClosing += (o, args) =>
            {
                if (_inQueryThread != null && _inQueryThread.IsAlive)
                {
                    DisableWeight();
                }

                if (syncTangGrid != null && syncTangGrid.IsAlive)
                {
                    syncTangGrid.Abort();
                }

                if (syncMaoGrid != null && syncMaoGrid.IsAlive)
                {
                    syncMaoGrid.Abort();
                }

                if (syncDetailGrid != null && syncDetailGrid.IsAlive)
                {
                    syncDetailGrid.Abort();
                }

                if (syncToServer != null && syncToServer.IsAlive)
                {
                    syncToServer.Abort();
                }
            };
        }

        /// <summary>
        /// Handler for every grade button. With no row selected, it prints a label when enabled and
        /// grades the next waiting record. With a row selected, it re-grades that row and leaves
        /// edit mode. The button is disabled for the duration, and DoEvents lets that state paint
        /// before the database work starts.
        /// </summary>
        private void JiBieButtonClick(Button btn)
        {
            if (details == null)
            {
                MessageBox.Show("请先同步数据");
                return;
            }
            try
            {
                btn.Enabled = false;
                Application.DoEvents();
                // Tuple layout used throughout: Item1 grade id, Item2 grade name, Item3 technique
                // code.
                CTuple<long, string, short, string> btnTag = btn.Tag as CTuple<long, string, short, string>;

                string gongyijibie = btnTag.Item3 == TANG_TECH ? "烫褪" : "毛剥";
                if (modifyDetail == null)
                {
                    StartPrintEntity(gongyijibie, null);
                    AddDetail(btnTag);
                }
                else
                {
                    UpdateDetial(modifyDetail, btnTag);
                    cancelBtn_Click(btn, EventArgs.Empty);
                }

                SetlblSucessVisibleTrue();
                SetlblSucessVisibleFalse();

            }
            catch
            {
                throw;
            }
            finally
            {
                btn.Enabled = true;
            }
        }

        /// <summary>
        /// Re-grades an existing record and copies the order from the selected row of the matching
        /// technique, or clears the order when nothing is selected there. It then writes only the
        /// listed columns to the local store.
        /// </summary>
        private void UpdateDetial(GradeAndWeight_Detail detail, CTuple<long, string, short, string> btnTag)
        {
          
            // A null technique means the record was still ungraded and could be in the waiting
            // queue, which must then be rebuilt without it.
            bool isInOrAdd = detail.Technics==null;

            detail.Livestock_ID = btnTag.Item1;
            detail.Livestock_Name = btnTag.Item2;
            detail.Technics = btnTag.Item3;
            detail.Technics_Name = (detail.Technics == 0) ? "烫褪" : "毛剥";
            GradeAndWeight entity = btnTag.Item3 == TANG_TECH ? tangEntity : maoEntity;
            if (entity != null)
            {
                detail.Order = entity.Order;
                detail.OrderDetail_ID = entity.OrderDetail_ID;
            }
            else
            {
                detail.Order = null;
                detail.OrderDetail_ID = null;
            }

            var columns = new List<string> { "Order", "OrderDetail_ID","Livestock_ID","Livestock_Name",
                    "Technics","Technics_Name" };
            LocalGradeAndWeightBL.Update(detail, columns.ToArray());

            if (isInOrAdd)
            {
                ResetQueue();
            }
        }
        /// <summary>
        /// Rebuilds the waiting queue from the run of ungraded records at the head of details,
        /// which is newest first, and stops at the first graded one. The stack reverses the run so
        /// the oldest is enqueued first. Example: [D5 ungraded, D4 ungraded, D3 graded, D2
        /// ungraded] queues D4 then D5. D2 is not queued again. Records without a weight are
        /// skipped.
        /// </summary>
        private void ResetQueue()
        {
            ClearQuery();
            Stack<GradeAndWeight_Detail> stack = new Stack<GradeAndWeight_Detail>();
            foreach (var item in details)
            {
                if (item.Technics != null)
                {
                    break;
                }
                stack.Push(item);
            }
            while (stack.Count > 0)
            {
                GradeAndWeight_Detail d = stack.Pop();
                if (d.Weight.HasValue)
                {
                    noLivestockList.Enqueue(d);
                }
            }
        }

        /// <summary>
        /// Loads the grade list from the server and caches it to Livestocks.xml when connected, or
        /// reads the cache otherwise. It makes one button per grade, placed in the panel of its
        /// technique.
        /// </summary>
        private void AddLivestockBtn()
        {
            List<CTuple<long, string, short, string>> livestocks = new List<CTuple<long, string, short, string>>();
            string _path = Path.Combine(DATA_PATH, "Livestocks.xml");
            if (connection)
            {
                livestocks = BaseInfoRpcUtil.GetLivestockList();
                XmlUtil.SerializerObjToFile(livestocks, _path);
            }
            else
            {
                livestocks = XmlUtil.DeserializeFromFile<List<CTuple<long, string, short, string>>>(_path);
            }
            foreach (var livestock in livestocks)
            {
                Button btn = new Button()
                {
                    Name = "_" + livestock.Item1,
                    Text = livestock.Item2,
                    Tag = livestock,
                    Size = new Size(90, 75),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Margin = new Padding { All = 15 },
                    Font = new Font("宋体", 18)
                };
                // The tuple kept in Tag is what JiBieButtonClick reads to decide technique and
                // grade.
                btn.Click += (sender, e) => JiBieButtonClick(sender as Button);
                if (livestock.Item3 == TANG_TECH)
                {
                    ttPanel.Controls.Add(btn);
                }
                else
                {
                    mbPanel.Controls.Add(btn);
                }
            }
            SetMargin(ttPanel);
            SetMargin(mbPanel);
        }

        /// <summary>
        /// Lays buttons out as rows of three. Index i%3==0 loses its left margin, (i+1)%3==0 loses
        /// its right margin, and the first three lose their top margin. Example: index 3 starts row
        /// two with left 0, and index 5 ends it with right 0.
        /// </summary>
        private void SetMargin(FlowLayoutPanel panel)
        {
            for (int i = 0; i < panel.Controls.Count; i++)
            {
                Control c = panel.Controls[i];
                if (i % 3 == 0)
                {
                    c.Margin = new Padding(0, c.Margin.Top, c.Margin.Right, c.Margin.Bottom);
                }
                if ((i + 1) % 3 == 0)
                {
                    c.Margin = new Padding(c.Margin.Left, c.Margin.Top, 0, c.Margin.Bottom);
                }
                if (i <= 2)
                {
                    c.Margin = new Padding(c.Margin.Left, 0, c.Margin.Right, c.Margin.Bottom);
                }
            }
        }

        /// <summary>
        /// Loads the date's records with a limit of 50, rebuilds the waiting queue and seeds
        /// maxIndex from the first record. Each press then starts the three refresh threads or
        /// aborts them, and toggles the working state.
        /// </summary>
        private void syncBtn_Click(object sender, EventArgs e)
        {
            details = LocalGradeAndWeightBL.GetDetails(butcherTimeInput.Date.Value, 50);
            ResetQueue();
            if (details.Any())
            {
                maxIndex = details.First().Index;
            }
            // RefreshDetailData runs once and exits, so a second press normally starts it again
            // while aborting the two looping threads.
            ThreadStartOrAbort(ref syncTangGrid, RefreshTangData);
            ThreadStartOrAbort(ref syncMaoGrid, RefreshMaoData);
            ThreadStartOrAbort(ref syncDetailGrid, RefreshDetailData);
            ChangeSyncBtnState();
        }

        /// <summary>
        /// Starts a new thread when none is alive, otherwise aborts the running one. The field is
        /// passed by ref so the caller's field holds the new thread.
        /// </summary>
        private void ThreadStartOrAbort(ref Thread thread, ThreadStart task)
        {
            if (thread == null || !thread.IsAlive)
            {
                thread = new Thread(task);
                thread.Start();
            }
            else
            {
                thread.Abort();
            }
        }

        private void ChangeSyncBtnState()
        {
            onWorking = !onWorking;
            butcherTimeInput.Enabled = !onWorking;
            if (onWorking)
            {
                syncBtn.BackColor = Color.FromArgb(15, 215, 107);
                syncBtn.ForeColor = Color.White;
            }
            else
            {
                syncBtn.BackColor = Color.FromKnownColor(KnownColor.Control);
                syncBtn.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            }
        }

        /// <summary>
        /// Polls the server order list for this technique every five seconds. The grid is bound on
        /// the UI thread through Invoke, which blocks until binding finishes.
        /// </summary>
        private void RefreshTangData()
        {
            while (true)
            {

                GetLeftList(ref tangList, true);
                this.Invoke(new InvokeHandler(() => BindTangGrid()));
                Thread.Sleep(5000);
            }
        }

        private void RefreshMaoData()
        {
            while (true)
            {

                GetLeftList(ref maoList, false);
                this.Invoke(new InvokeHandler(() => BindMaoGrid()));
                Thread.Sleep(5000);
            }
        }

        private void RefreshDetailData()
        {
            details = LocalGradeAndWeightBL.GetDetails(butcherTimeInput.Date.Value, 50);
            this.Invoke(new InvokeHandler(() => BindDetailGrid()));
        }

        /// <summary>
        /// Replaces the list only when the server answers. If offline or on a timeout, the previous
        /// list stays bound. VerifyConnection also updates the status icon.
        /// </summary>
        private void GetLeftList(ref List<GradeAndWeight> list, bool tang)
        {
            VerifyConnection();
            if (connection)
            {
                try
                {
                    list = GradeAndWeightRpc.GetGradeAndWeightList(butcherTimeInput.Date.Value, tang);
                }
                catch (TimeoutException)
                {
                }
            }
        }

        private void BindTangGrid()
        {
            // The second OrderBy is the primary key and LINQ sorting is stable, so unfinished rows
            // come first, each group kept in slaughter order.
            tangGridView.DataSource = tangList.OrderBy(x => x.Order).OrderBy(x => x.Finish).ToList();
            // With no remembered selection, the grid's current row after rebinding becomes the
            // selection.
            if (tangEntity == null && tangGridView.CurrentRow != null)
            {
                tangEntity = tangGridView.CurrentRow.DataBoundItem as GradeAndWeight;
            }
            foreach (DataGridViewRow row in tangGridView.Rows)
            {
                // Finished rows are tinted, and the selected row overrides that with yellow if
                // finished or the selection color if not. The match is by the hidden
                // OrderDetail_ID column.
                if ((Boolean)row.Cells["T_Finish"].Value )
                {
                    row.DefaultCellStyle.BackColor = Color.YellowGreen;
                }
                if (tangEntity != null && tangEntity.OrderDetail_ID == (long)row.Cells["T_OrderDetail_ID"].Value)
                {
                    // The rebound list holds new objects, so the field is re-pointed to keep
                    // Already updates landing on the bound row.
                    tangEntity = row.DataBoundItem as GradeAndWeight;
                    if (tangEntity.Finish)
                    {
                        row.DefaultCellStyle.BackColor = Color.Yellow;
                    }
                    else
                    {
                        row.DefaultCellStyle.BackColor = tangGridView.RowsDefaultCellStyle.SelectionBackColor;
                    }
                }
            }
            InitTangScrollBar();
            tangGridView.ClearSelection();
            try
            {
                // Restores the scroll position saved by the custom scroll bar. If the row no
                // longer exists, for example when the list shrank, the setter throws and the
                // position is forgotten.
                if (tangRoll != -1)
                {
                    tangGridView.FirstDisplayedScrollingRowIndex = tangRoll;
                }
            }
            catch
            {
                tangRoll = -1;
            }
            tangGridView.Refresh();
        }

        private void BindMaoGrid()
        {
            maoGridView.DataSource = maoList.OrderBy(x => x.Order).OrderBy(x => x.Finish).ToList();
            if (maoEntity == null && maoGridView.CurrentRow != null)
            {
                maoEntity = maoGridView.CurrentRow.DataBoundItem as GradeAndWeight;
            }
            foreach (DataGridViewRow row in maoGridView.Rows)
            {
                if ((Boolean)row.Cells["M_Finish"].Value )
                {
                    row.DefaultCellStyle.BackColor = Color.YellowGreen;
                }
                if (maoEntity != null && maoEntity.OrderDetail_ID == (long)row.Cells["M_OrderDetail_ID"].Value)
                {
                    maoEntity = row.DataBoundItem as GradeAndWeight;
                    if (maoEntity.Finish)
                    {
                        row.DefaultCellStyle.BackColor = Color.Yellow;
                    }
                    else
                    {
                        row.DefaultCellStyle.BackColor = maoGridView.RowsDefaultCellStyle.SelectionBackColor;
                    }
                }
            }
            InitMaoScrollBar();
            maoGridView.ClearSelection();
            try
            {
                if (maoRoll != -1)
                {
                    maoGridView.FirstDisplayedScrollingRowIndex = maoRoll;
                }
            }
            catch
            {
                maoRoll = -1;
            }
            maoGridView.Refresh();
        }

        /// <summary>
        /// Binds the record list and paints dropped records red. The edited record is matched by
        /// SID and re-pointed to the bound instance.
        /// </summary>
        private void BindDetailGrid()
        {
            historyGrid.DataSource = details;
            foreach (DataGridViewRow row in historyGrid.Rows)
            {
                if ((Boolean)row.Cells["H_IsDrop"].Value )
                {
                    row.DefaultCellStyle.BackColor = Color.Red;
                }
                if (modifyDetail != null && modifyDetail.SID == (long)row.Cells["H_SID"].Value)
                {
                    modifyDetail = row.DataBoundItem as GradeAndWeight_Detail;
                    row.DefaultCellStyle.BackColor = maoGridView.RowsDefaultCellStyle.SelectionBackColor;
                }
            }
            InitDetailScrollBar();
            historyGrid.ClearSelection();
            try
            {
                if (rightRoll != -1)
                {
                    historyGrid.FirstDisplayedScrollingRowIndex = rightRoll;
                }
            }
            catch
            {
                rightRoll = -1;
            }
            historyGrid.Refresh();
        }

        /// <summary>
        /// Prints nothing unless the print box is ticked and a technique name is given. A selected
        /// record that was never graded has no name, so it prints nothing.
        /// </summary>
        private void StartPrintEntity(string gongyijibie, int? index)
        {
            if (!isPrintCheckBox.Checked)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(gongyijibie))
            {
                return;
            }
            PrintEntity entity = CreatePrintEntity(gongyijibie, index);
            WeightGradePrint.Print(entity);
        }

        /// <summary>
        /// Builds the label with the goods name chosen by technique, fixed company fields and a
        /// barcode.
        /// </summary>
        private PrintEntity CreatePrintEntity(string jibie, int? index)
        {
            string gyjb;
            if (jibie == "烫褪")
            {
                gyjb = "带皮白条";
            }
            else
            {
                gyjb = "去皮白条";
            }
            PrintEntity entity = new PrintEntity();
            entity.AccountingUnit_Name = "示例食品有限公司";
            entity.Goods_Name = gyjb;
            entity.Date = DateTime.Today;
            entity.Checker = "";
            entity.StoreCondition = "0-4℃";
            entity.Place = "示例市";
            entity.TelNumber = "000-00000000";

            int maxSerial;
            if (index == null)
            {
                // Without an explicit index, the serial is today's stored count plus one. Example:
                // 41 records give serial 42.
                maxSerial = LocalGradeAndWeightBL.GetTodayTotalCount(butcherTimeInput.Date.Value) + 1;
            }
            else
            {
                maxSerial = index.Value;
            }
            // D6 pads to six digits, for example 42 becomes "000042". The {1:00000} spec in the
            // next line does not apply to a string argument, so the barcode is "WF", the date as
            // yyyyMMdd, then "000042".
            string serial = maxSerial.ToString("D6");
            entity.BarCode = string.Format("WF{0}{1:00000}", DateTime.Today.ToString("yyyyMMdd"), serial);
            entity._2DQRCode = string.Format("http://www.label.example?code={0}&name={1}", entity.BarCode, gyjb);
            return entity;
        }

        /// <summary>
        /// Reprints the selected record using its own Index as the serial, then leaves edit mode.
        /// </summary>
        private void printBtn_Click(object sender, EventArgs e)
        {
            if (modifyDetail == null)
            {
                return;
            }
            StartPrintEntity(modifyDetail.Technics_Name, modifyDetail.Index);
            cancelBtn_Click(sender, EventArgs.Empty);
        }

        private void configBtn_Click(object sender, EventArgs e)
        {
            GradeSettingFrom form = new GradeSettingFrom();
            form.ShowDialog();
        }

        /// <summary>
        /// Configures and opens the port from the scale settings. A missing RateSet throws with a
        /// message, and BitSet.Value throws if that setting is null.
        /// </summary>
        private void OpenSerialPort()
        {
            if (GradeContext.Config.RateSet == null)
            {
                throw new Exception("请先配置称相关信息");
            }
            weightPort.PortName = GradeContext.Config.ComSet;
            weightPort.BaudRate = GradeContext.Config.RateSet.Value;
            weightPort.DataBits = GradeContext.Config.BitSet.Value;
            weightPort.ReadBufferSize = 400 * 1024;
            if (!string.IsNullOrEmpty(GradeContext.Config.Format))
            {
                // A configured pattern such as "0.0" turns the display format into "{0:0.0}".
                format = "{0:{format}}".Replace("{format}", GradeContext.Config.Format);
            }
            // Each known scale model gets its own frame parser. Any other value falls back to the
            // Xk3190D10 format.
            switch (GradeContext.Config.WeightSet)
            {
                case "IND560":
                    _dataFormat = new IND560DataFormat();
                    break;
                case "Xk3124":
                    _dataFormat = new Xk3124DataFormat();
                    break;
                case "Xk3190A9":
                    _dataFormat = new Xk3190A9DataFormat();
                    break;
                default:
                    _dataFormat = new Xk3190D10DataFormat();
                    break;
            }
            if (!weightPort.IsOpen)
            {
                // Open failures are reported in a message box and not rethrown. The read loop
                // still starts, and InQuery then skips reads while the port is closed.
                try
                {
                    weightPort.Open();
                }
                catch (InvalidOperationException)
                {
                    MessageBox.Show("指定的端口已打开");
                }
                catch (UnauthorizedAccessException)
                {
                    MessageBox.Show("对端口的访问被拒绝");
                }
            }
        }

        /// <summary>
        /// Reads on a dedicated thread so the blocking port loop stays off the UI thread.
        /// </summary>
        private void ReadData()
        {
            _inQueryThread = new Thread(InQuery);
            _inQueryThread.Start();
        }

        /// <summary>
        /// Runs until _mainProcessIsRun is cleared. It reads whatever bytes are buffered and
        /// assembles frames that begin with the parser's begin char. A frame is complete only when
        /// the end char arrives at exactly DataLength characters. Example: with DataLength 12, the
        /// begin char, ten data chars and the end char make one frame. An end char at any other
        /// length is kept as ordinary data, and chars before any begin char are dropped.
        /// </summary>
        private void InQuery()
        {
            while (_mainProcessIsRun)
            {
                int n = weightPort.BytesToRead;
                if (n == 0)
                {
                    Thread.Sleep(1);
                }
                char[] buf = new char[n];
                if (weightPort.IsOpen)
                {
                    weightPort.Read(buf, 0, n);
                    foreach (var c in buf)
                    {
                        if (c == _dataFormat.Beginchar)
                        {
                            _dataStrBuilder.Clear();
                            _dataStrBuilder.Append(c);
                        }
                        else
                        {
                            bool isStatic;
                            // A begin char always restarts the frame, so a frame cut off by noise
                            // is simply discarded.
                            if (c == _dataFormat.Endchar
                                && _dataStrBuilder.Length == _dataFormat.DataLength - 1)
                            {
                                _dataStrBuilder.Append(c);
                                string msg;
                               
                                    if (_dataFormat.ParseAscii(_dataStrBuilder.ToString(), out msg,out isStatic))
                                    {
                                        // Weight type 0 records every parsed reading whose text is
                                        // not exactly "0". Each one is shown first and then stored
                                        // from the label text, so the stored value is rounded by
                                        // the display format.
                                        if (GradeContext.Config.WeightType == 0)
                                        {
                                            if (string.IsNullOrEmpty(msg))
                                            {
                                                msg = "0";
                                            }
                                            this.Invoke(new InvokeHandler(() => lblChengZhong.Text = string.Format(format, decimal.Parse(msg))));
                                            if (msg != 0.ToString())
                                            {
                                                this.Invoke(new InvokeHandler(() => AddWeightDetail(decimal.Parse(lblChengZhong.Text))));
                                            }
                                        }
                                        else
                                        {
                                            // Other weight types show each reading and feed it to
                                            // the batcher. A detail is written only when a
                                            // finished batch yields its most common settled value.
                                            if (decimal.TryParse(msg, out var weight))
                                            {
                                                this.Invoke(new InvokeHandler(() => lblChengZhong.Text = string.Format(format, weight)));
                                                WeighAvgControl.Add(weight,isStatic);
                                               
                                            }

                                            if (WeighAvgControl.TryGetValue(out weight))
                                            {
                                                this.Invoke(new InvokeHandler(() =>
                                                {
                                                    // The batch is usually closed by the empty
                                                    // scale's "0", so its own weight is tested.
                                                    if (weight != 0)
                                                    {
                                                        AddWeightDetail(decimal.Parse( string.Format(format, weight)));
                                                    }
                                                }));
                                            }
                                        }
                                    }
                                
                                _dataStrBuilder.Clear();
                            }
                            else
                            {
                                if (_dataStrBuilder.Length > 0)
                                {
                                    _dataStrBuilder.Append(c);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the loop flag, gives the read thread 10 ms to leave its loop, then aborts it if
        /// it is still alive and closes the port. Zero is shown in the current format before the
        /// format is reset to two decimals.
        /// </summary>
        private void DisableWeight()
        {
            _mainProcessIsRun = false;
            lblChengZhong.Text = string.Format(format, 0);
            format = "{0:0.00}";
            Thread.Sleep(10);
            if (_inQueryThread.IsAlive)
            {
                _inQueryThread.Abort();
            }
            if (weightPort.IsOpen)
            {
                weightPort.Close();
            }
        }

        /// <summary>
        /// Requires synced records, because every reading inserts into details. The flag must be
        /// true before ReadData, or the new thread would exit at once.
        /// </summary>
        public void btnStartWeight_Click(object sender, EventArgs e)
        {
            if (details == null)
            {
                MessageBox.Show("请先同步数据");
                return;
            }
            btnStartWeight.Enabled = false;
            OpenSerialPort();
            _mainProcessIsRun = true;
            ReadData();
            btnStopWeight.Enabled = true;
        }

        public void btnStopWeight_Click(object sender, EventArgs e)
        {
            btnStartWeight.Enabled = true;
            DisableWeight();
            btnStopWeight.Enabled = false;
        }

        /// <summary>
        /// Grades under the shared lock. If a weighed record is waiting, the oldest one takes this
        /// grade, the selected order and any armed deduction. It is saved by column and mirrored
        /// into the bound copy found by SID. Otherwise a new record is created with the next Index
        /// and zero weight. Either way, the selected order's Already count goes up by one. Example:
        /// Already 7 becomes 8, and both labels are updated.
        /// </summary>
        private void AddDetail(CTuple<long, string, short, string> livestock)
        {
            int newAlreadyTotal = 0;
            lock (_obj)
            {
                GradeAndWeight entity = livestock.Item3 == TANG_TECH ? tangEntity : maoEntity;
                string gongyijibie = livestock.Item3 == TANG_TECH ? "烫褪" : "毛剥";
                if (noLivestockList.TryDequeue(out var detail))
                {
                    if (entity != null)
                    {
                        detail.OrderDetail_ID = entity.OrderDetail_ID;
                        detail.Order = entity.Order;
                        newAlreadyTotal = entity.Already;
                    }
                    detail.Date = butcherTimeInput.Date.Value;
                    detail.Livestock_ID = livestock.Item1;
                    detail.Livestock_Name = livestock.Item2;
                    detail.Technics = livestock.Item3;
                    detail.Technics_Name = gongyijibie;
                    if (disBtn != null)
                    {
                        // Example: a waiting 103.30 with an armed 1.50 deduction is stored as
                        // 101.80. The button is then reset to its unselected colors and disarmed.
                        detail.Weight = (detail.Weight ?? 0) - Convert.ToDecimal(disBtn.Tag);
                        SetBtnUnCheck(disBtn);
                        disBtn = null;
                    }
                    LocalGradeAndWeightBL.Update(detail,
                        new[] { "OrderDetail_ID", "Order", "Date", "Livestock_ID", "Livestock_Name",
                            "Technics", "Technics_Name","Weight"});
                    // details may hold a different instance of the same record than the queue, so
                    // the displayed row is updated field by field.
                    GradeAndWeight_Detail search = details.FirstOrDefault(x => x.SID==detail.SID);
                    if (search != null)
                    {
                        search.Date = detail.Date;
                        search.Livestock_ID = detail.Livestock_ID;
                        search.Livestock_Name = detail.Livestock_Name;
                        search.Order = detail.Order;
                        search.OrderDetail_ID = detail.OrderDetail_ID;
                        search.Technics = detail.Technics;
                        search.Technics_Name = detail.Technics_Name;
                        search.Weight = detail.Weight;
                        this.historyGrid.Refresh();
                    }

                }
                else
                {
                    maxIndex++;
                    GradeAndWeight_Detail d = new GradeAndWeight_Detail();
                    d.Index = maxIndex;
                    if (entity != null)
                    {
                        d.OrderDetail_ID = entity.OrderDetail_ID;
                        d.Order = entity.Order;
                        newAlreadyTotal = entity.Already;
                    }
                    d.Date = butcherTimeInput.Date.Value;
                    d.Livestock_ID = livestock.Item1;
                    d.Livestock_Name = livestock.Item2;
                    d.Technics = livestock.Item3;
                    d.Technics_Name = gongyijibie;
                    d.Time = DateTime.Now;
                    d.Date = butcherTimeInput.Date.Value;
                    if (disBtn != null)
                    {
                        d.Weight = -Convert.ToDecimal(disBtn.Tag);
                        SetBtnUnCheck(disBtn);
                        disBtn = null;
                    }
                    d.Weight = 0m;
                    LocalGradeAndWeightBL.Insert(d);
                    details.Insert(0, d);
                    AfterAddBindDetailGrid();

                }
                if (entity != null)
                {
                    entity.Already = newAlreadyTotal + 1;
                    orderLabel.Text = entity.Order.ToString();
                    alreadyLabel.Text = entity.Already.ToString();
                    if (gongyijibie == "烫褪")
                    {
                        this.tangGridView.Refresh();
                    }
                    else
                    {
                        this.maoGridView.Refresh();
                    }
                }
                else
                {
                    orderLabel.Text = string.Empty;
                    alreadyLabel.Text = string.Empty;
                }
            }
        }
        /// <summary>
        /// Runs on the UI thread, so the one-second sleep keeps the success label up while blocking
        /// input, and then hides it.
        /// </summary>
        private void SetlblSucessVisibleFalse()
        {
           this.Invoke(new InvokeHandler(() =>
            {
                Thread.Sleep(1000);
                lblSucessed.Visible = false;
            }));
        }

        /// <summary>
        /// DoEvents makes the label paint before the following one-second wait.
        /// </summary>
        private void SetlblSucessVisibleTrue()
        {
            this.Invoke(new InvokeHandler(() =>
            {
                lblSucessed.Visible = true;
                Application.DoEvents();
                
            }));
        }

        /// <summary>
        /// Each insert adds one row at the top, so removing index 50 keeps the list at 50. Example:
        /// 51 rows become 50, dropping the oldest.
        /// </summary>
        private void AfterAddBindDetailGrid()
        {
            if (details.Count > 50)
            {
                details.RemoveAt(50);
            }
            BindDetailGrid();
        }

        /// <summary>
        /// Stores one scale reading as an ungraded record after subtracting the configured
        /// deduction, with null counted as 0. Example: 105.30 with a deduction of 2.00 is stored as
        /// 103.30. The record is inserted into the local store, placed at the top of the history
        /// and queued for the next grade button.
        /// </summary>
        private void AddWeightDetail(decimal weight)
        {
            lock (_obj)
            {
                weight = weight - (GradeContext.Config.Discont ?? 0);
                maxIndex++;
                var d = new GradeAndWeight_Detail();
                d.Index = maxIndex;
                d.Weight = (d.Weight ?? 0) + weight;
                d.Time = DateTime.Now;
                d.Date = butcherTimeInput.Date.Value;
                LocalGradeAndWeightBL.Insert(d);
                details.Insert(0, d);
                noLivestockList.Enqueue(d);
            }
            AfterAddBindDetailGrid();
        }

        /// <summary>
        /// Leaves edit mode by restoring the selected row's color, clearing modifyDetail and hiding
        /// the panel. It expects modifyDetail to be set when rows exist, because the loop reads its
        /// SID.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in historyGrid.Rows)
            {
                if (modifyDetail.SID == (long)row.Cells["H_SID"].Value)
                {
                    row.DefaultCellStyle.BackColor = historyGrid.RowsDefaultCellStyle.BackColor;
                    break;
                }
            }
            historyGrid.Refresh();
            modifyDetail = null;
            modifyPanel.Hide();
        }

        /// <summary>
        /// Asks for confirmation, then soft-deletes the selected record by setting IsDeleted and
        /// removes it from the list. An ungraded record also triggers a queue rebuild so it can no
        /// longer be graded.
        /// </summary>
        private void btnDeleteSelected_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确定删除选中的称重记录？", "删除选中", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
                return;
            }
            if (modifyDetail == null)
            {
                UMessageBox.Show("请选中要删除的记录");
                return;
            }
            lock (_obj)
            {
                 
                modifyDetail.IsDeleted = true;
                LocalGradeAndWeightBL.Update(modifyDetail, new[] { "IsDeleted" });
                details.Remove(modifyDetail);
                if (modifyDetail.Technics == null)
                {
                    ResetQueue();
                }
                modifyDetail = null;
                modifyPanel.Hide();
            }
            if (details.Any())
            {
                this.historyGrid.DataSource = details;
            }
            this.historyGrid.Refresh();
        }

        /// <summary>
        /// Header clicks (RowIndex -1) are ignored. Otherwise the previous selection's row color is
        /// restored, and the clicked record enters edit mode with its Index shown in the panel.
        /// </summary>
        private void historyGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            var item = historyGrid.CurrentRow.DataBoundItem as GradeAndWeight_Detail;
            if (modifyDetail != null)
            {
                foreach (DataGridViewRow row in historyGrid.Rows)
                {
                    if (modifyDetail.SID == (long)row.Cells["H_SID"].Value)
                    {
                        row.DefaultCellStyle.BackColor = historyGrid.RowsDefaultCellStyle.BackColor;
                        break;
                    }
                }
            }
            modifyDetail = item;
            this.historyGrid.Refresh();
            this.stateLabel.Text = $"您正在修改序号为 {modifyDetail.Index} 的信息";
            this.modifyPanel.Show();
        }

        /// <summary>
        /// Clicks in the last column belong to the Finish button, handled in CellContentClick, so
        /// they do not change the selection.
        /// </summary>
        private void tangGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex == tangGridView.Columns.Count - 1)
            {
                return;
            }
            var item = tangGridView.CurrentRow.DataBoundItem as GradeAndWeight;
            if (tangEntity != null)
            {
                foreach (DataGridViewRow row in tangGridView.Rows)
                {
                    if (tangEntity.OrderDetail_ID == (long)row.Cells["T_OrderDetail_ID"].Value)
                    {
                        // The previous row returns to its finished tint or the default color
                        // before the new row is selected.
                        row.DefaultCellStyle.BackColor = tangEntity.Finish ? Color.YellowGreen : tangGridView.RowsDefaultCellStyle.BackColor;
                        break;
                    }
                }
            }
            tangEntity = item;
            tangGridView.CurrentRow.DefaultCellStyle.SelectionBackColor = tangEntity.Finish ? Color.Yellow : tangGridView.RowsDefaultCellStyle.SelectionBackColor;
            this.tangGridView.Refresh();
        }

        /// <summary>
        /// The Finish button marks an unfinished order as finished in the local store by order,
        /// date and technique. It clears the selection and rebinds, so the row moves into the
        /// finished group at the bottom. Pressing it on a finished row only clears the selection.
        /// </summary>
        private void tangGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex != tangGridView.ColumnCount - 1)
            {
                return;
            }
            var item = tangGridView.CurrentRow.DataBoundItem as GradeAndWeight;
            if (item.Finish)
            {
                tangEntity = null;
                return;
            }
            item.Finish = true;
            LocalGradeAndWeightBL.SetGradeFinish(item.Order, butcherTimeInput.Date.Value, TANG_TECH);
            tangEntity = null;
            BindTangGrid();
        }

        private void maoGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex == maoGridView.Columns.Count - 1)
            {
                return;
            }
            var item = maoGridView.CurrentRow.DataBoundItem as GradeAndWeight;
            if (maoEntity != null)
            {
                foreach (DataGridViewRow row in maoGridView.Rows)
                {
                    if (maoEntity.OrderDetail_ID == (long)row.Cells["M_OrderDetail_ID"].Value)
                    {
                        row.DefaultCellStyle.BackColor = maoEntity.Finish ? Color.YellowGreen : maoGridView.RowsDefaultCellStyle.BackColor;
                        break;
                    }
                }
            }
            maoEntity = item;
            maoGridView.CurrentRow.DefaultCellStyle.SelectionBackColor = maoEntity.Finish ? Color.Yellow : maoGridView.RowsDefaultCellStyle.SelectionBackColor;
            this.maoGridView.Refresh();
        }

        private void maoGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex != maoGridView.ColumnCount - 1)
            {
                return;
            }
            var item = maoGridView.CurrentRow.DataBoundItem as GradeAndWeight;
            if (item.Finish)
            {
                maoEntity = null;
                return;
            }
            item.Finish = true;
            LocalGradeAndWeightBL.SetGradeFinish(item.Order, butcherTimeInput.Date.Value, MAO_TECH);
            maoEntity = null;
            BindMaoGrid();
        }

        /// <summary>
        /// The deduction buttons are rebuilt only when the settings dialog closes with OK.
        /// </summary>
        private void discontBtn_Click(object sender, EventArgs e)
        {
            if (new BodyDiscontSetting().ShowDialog() == DialogResult.OK)
            {
                BuildDiscontPanel(false);
            }
        }

        /// <summary>
        /// Builds one button per deduction item whose amount is above zero, ordered by ID. Items
        /// come from the server, cached to discontPath, or from that cache when offline. On first
        /// load the connection test is skipped and the constructor's value is used.
        /// </summary>
        private void BuildDiscontPanel(bool firstLoad)
        {
            List<BodyDiscontItem> disconts = new List<BodyDiscontItem>();
            if (!firstLoad)
            {
                VerifyConnection();
            }
            if (connection)
            {
                disconts = GradeAndWeightRpc.GetBodyDiscontItem();
                XmlUtil.SerializerObjToFile(disconts, discontPath);
            }
            else
            {
                disconts = XmlUtil.DeserializeFromFile<List<BodyDiscontItem>>(discontPath);
            }
            disconts = disconts.Where(x => x.Discont > 0).OrderBy(x => x.ID).ToList();
            discontPanel.Controls.Clear();
            foreach (var discont in disconts)
            {
                Button btn = new Button()
                {
                    Name = "_D" + discont.ID,
                    Text = discont.Name,
                    Tag = discont.Discont,
                    Size = new Size(70, 60),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Margin = new Padding() { Bottom = 30 },
                    Font = new Font("宋体", 15)
                };
                // With no row selected, a click arms this deduction for the next graded record,
                // and a second click on the same button disarms it. With a row selected, the
                // amount is subtracted from that row at once, saved, and edit mode ends.
                btn.Click += (sender, e) =>
                  {
                      if (modifyDetail == null)
                      {
                          if (disBtn != btn)
                          {
                              disBtn = btn;
                          }
                          else
                          {
                              disBtn = null;
                          }
                      }
                      else
                      {
                          modifyDetail.Weight = (modifyDetail.Weight ?? 0) - Convert.ToDecimal(btn.Tag);
                          LocalGradeAndWeightBL.Update(modifyDetail, new[] { "Weight" });
                          cancelBtn_Click(sender, EventArgs.Empty);
                      }
                  };
                discontPanel.Controls.Add(btn);
            }
        }

        /// <summary>
        /// Toggles the drop flag of the selected record, so a second press undoes it. Dropped rows
        /// show red after the next bind.
        /// </summary>
        private void dropPigBtn_Click(object sender, EventArgs e)
        {
            if (modifyDetail == null)
            {
                UMessageBox.Show("请先选择要设置为掉猪的行", "错误");
                return;
            }
            modifyDetail.IsDrop = !modifyDetail.IsDrop;
            LocalGradeAndWeightBL.Update(modifyDetail, new[] { "IsDrop" });
            cancelBtn_Click(sender, EventArgs.Empty);
        }

        private void dataConfirmBtn_Click(object sender, EventArgs e)
        {
            new DataConfirm().ShowDialog();
        }

        private void SetBtnChecked(Button btn)
        {
            btn.BackColor = btnSelectBackColor;
            btn.ForeColor = btnSelectForeColor;
        }

        private void SetBtnUnCheck(Button btn)
        {
            btn.BackColor = btnUnSelectBackColor;
            btn.ForeColor = btnUnSelectForeColor;
        }
        /// <summary>
        /// Sizes the external scroll bar in pixels. Example: 10 rows, 4 shown and rows 65 high give
        /// a Maximum of (10-4+30)*65 = 2340 and a LargeChange of 1950. The extra 30 rows offset the
        /// large change, so the last row can still be reached. Scrolling divides by row height to
        /// get the first row, for example 650/65 = 10.
        /// </summary>
        private void InitTangScrollBar()
        {
            tangScrollBar.Maximum = (tangGridView.RowCount - tangGridView.DisplayedRowCount(false) + 30) * tangGridView.RowTemplate.Height;
            tangScrollBar.Minimum = 0;
            tangScrollBar.SmallChange = tangGridView.RowTemplate.Height;
            tangScrollBar.LargeChange = tangGridView.RowTemplate.Height * 30;
            tangScrollBar.Scroll += (o, e) =>
            {
                tangRoll = e.NewValue / tangGridView.RowTemplate.Height;
                tangGridView.FirstDisplayedScrollingRowIndex = tangRoll;
            };
        }

        private void InitMaoScrollBar()
        {
            maoScrollBar.Maximum = (maoGridView.RowCount - maoGridView.DisplayedRowCount(false) + 30) * maoGridView.RowTemplate.Height;
            maoScrollBar.Minimum = 0;
            maoScrollBar.SmallChange = maoGridView.RowTemplate.Height;
            maoScrollBar.LargeChange = maoGridView.RowTemplate.Height * 30;
            maoScrollBar.Scroll += (o, e) =>
            {
                maoRoll = e.NewValue / maoGridView.RowTemplate.Height;
                maoGridView.FirstDisplayedScrollingRowIndex = maoRoll;
            };
        }

        private void InitDetailScrollBar()
        {
            vScrollBar2.Maximum = (historyGrid.RowCount - historyGrid.DisplayedRowCount(false) + 30) * historyGrid.RowTemplate.Height;
            vScrollBar2.Minimum = 0;
            vScrollBar2.SmallChange = historyGrid.RowTemplate.Height;
            vScrollBar2.LargeChange = historyGrid.RowTemplate.Height * 30;
            vScrollBar2.Scroll += (o, e) =>
            {
                rightRoll = e.NewValue / historyGrid.RowTemplate.Height;
                historyGrid.FirstDisplayedScrollingRowIndex = rightRoll;
            };
        }

        /// <summary>
        /// Connection state at the last icon update. Null forces the first call to draw the icon.
        /// </summary>
        private bool? last = null;
        /// <summary>
        /// Called from the UI thread and from workers. It tests the server, and only when the
        /// result differs from the last one it loads the matching icon. The icon is an embedded
        /// resource of the WinFormControl assembly next to the executable, and workers marshal
        /// through BeginInvoke.
        /// </summary>
        private void VerifyConnection()
        {
            connection = LoginRpcUtil.TestConnection();
            if (last != null && connection == last)
            {
                return;
            }
            string image = "stop.png";
            if (connection)
            {
                image = "working.png";
            }
            var path = Path.Combine(Application.StartupPath, "QUASALIA.WinFormControl.dll");
            Stream stream = Assembly.LoadFile(path).
                GetManifestResourceStream($"QUASALIA.WinFormControl.Images.{image}");
            if (this.InvokeRequired)
            {
                Action act = () =>
                {
                    statePic.Image = Image.FromStream(stream);
                    statePic.Refresh();
                };
                this.BeginInvoke(act);
            }
            else
            {
                statePic.Image = Image.FromStream(stream);
                statePic.Refresh();
            }
            last = connection;
        }

        /// <summary>
        /// Starts the server sync loop as soon as the form loads, independent of the sync button.
        /// </summary>
        private void GradeFrom_Load(object sender, EventArgs e)
        {
            syncToServer = new Thread(ToServerTask);
            syncToServer.Start();
        }

        /// <summary>
        /// Every two seconds while connected, it pushes pending deduction changes and then local
        /// records. Any failure is written to a timestamped log file in the working directory, and
        /// the loop retries on the next pass.
        /// </summary>
        private void ToServerTask()
        {
            while (true)
            {
                VerifyConnection();
                if (connection)
                {
                    try
                    {
                        SyncDiscontToSever();
                        LocalGradeAndWeightBL.Sync();
                    }
                    catch (Exception ex)
                    {
                        File.WriteAllText($"{DateTime.Now:yyyyMMddHHmmss}log.txt",
                            "错误：" + ex.Message + " \n详细信息：" + ex.StackTrace);
                    }
                }
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// 若本地扣重修改 与服务器同步
        /// </summary>
        private void SyncDiscontToSever()
        {            
            // The marker file's presence signals unsent local deduction edits. It is deleted only
            // after the RPC returns, so a failed send is retried on the next pass.
            string changeFile = Path.Combine(DATA_PATH, "DiscontsChanged.txt");
            bool discontChanged = File.Exists(changeFile);
            if (discontChanged)
            {
                List<BodyDiscontItem> local = XmlUtil.DeserializeFromFile<List<BodyDiscontItem>>(discontPath);
                List<CTuple<long, decimal?>> list = new List<CTuple<long, decimal?>>();
                foreach (BodyDiscontItem discont in local)
                {
                    list.Add(new CTuple<long, decimal?>(discont.ID, discont.Discont));
                }
                GradeAndWeightRpc.SaveBodyDiscontItem(list);
                File.Delete(changeFile);
            }
        }

        /// <summary>
        /// 清空无级别queue
        /// </summary>
        private void ClearQuery()
        {
            // Empties the waiting queue. It is called before ResetQueue refills it.
            if (noLivestockList == null)
            {
                return;
            }
            while (noLivestockList.TryDequeue(out var d)) { }
        }

        #region 界面设计器

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            this.label1 = new System.Windows.Forms.Label();
            this.syncBtn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.orderLabel = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.alreadyLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tangScrollBar = new System.Windows.Forms.VScrollBar();
            this.ttPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.lblTangTui = new System.Windows.Forms.Label();
            this.tangGridView = new QUASALIA.WinFormControl.UDataGridView();
            this.T_OrderDetail_ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_Finish = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_Order = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_Number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_Already = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.T_FinishBtn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.maoScrollBar = new System.Windows.Forms.VScrollBar();
            this.maoGridView = new QUASALIA.WinFormControl.UDataGridView();
            this.M_OrderDetail_ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.M_Finish = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.M_Order = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.M_Number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.M_Already = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.M_FinishBtn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.mbPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.lblMaoBo = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.vScrollBar2 = new System.Windows.Forms.VScrollBar();
            this.label12 = new System.Windows.Forms.Label();
            this.historyGrid = new QUASALIA.WinFormControl.UDataGridView();
            this.H_SID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.H_Livestock_ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.H_IsDrop = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.H_Technics = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.H_Index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.H_Order = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.H_Technics_Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.H_Livestock_Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.H_Weight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.H_Time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.isPrintCheckBox = new System.Windows.Forms.CheckBox();
            this.printBtn = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblChengZhong = new System.Windows.Forms.Label();
            this.butcherTimeInput = new QUASALIA.WinFormControl.UDatePicker();
            this.configBtn = new System.Windows.Forms.Button();
            this.stateLabel = new System.Windows.Forms.Label();
            this.modifyPanel = new System.Windows.Forms.Panel();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.discontBtn = new System.Windows.Forms.Button();
            this.discontPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.statePic = new System.Windows.Forms.PictureBox();
            this.btnDeleteSelected = new System.Windows.Forms.Button();
            this.lblSucessed = new System.Windows.Forms.Label();
            this.dropPigBtn = new System.Windows.Forms.Button();
            this.btnStartWeight = new System.Windows.Forms.Button();
            this.btnStopWeight = new System.Windows.Forms.Button();
            this.dataConfirmBtn = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tangGridView)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maoGridView)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyGrid)).BeginInit();
            this.panel1.SuspendLayout();
            this.modifyPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statePic)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 15F);
            this.label1.Location = new System.Drawing.Point(12, 143);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(109, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "宰杀日期：";
            // 
            // syncBtn
            // 
            this.syncBtn.Font = new System.Drawing.Font("宋体", 15F);
            this.syncBtn.Location = new System.Drawing.Point(274, 132);
            this.syncBtn.Name = "syncBtn";
            this.syncBtn.Size = new System.Drawing.Size(102, 43);
            this.syncBtn.TabIndex = 3;
            this.syncBtn.Text = "同步数据";
            this.syncBtn.UseVisualStyleBackColor = true;
            this.syncBtn.Click += new System.EventHandler(this.syncBtn_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 15F);
            this.label2.Location = new System.Drawing.Point(443, 136);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(109, 20);
            this.label2.TabIndex = 5;
            this.label2.Text = "屠宰顺序：";
            // 
            // orderLabel
            // 
            this.orderLabel.AutoSize = true;
            this.orderLabel.Font = new System.Drawing.Font("宋体", 15F);
            this.orderLabel.Location = new System.Drawing.Point(548, 136);
            this.orderLabel.Name = "orderLabel";
            this.orderLabel.Size = new System.Drawing.Size(19, 20);
            this.orderLabel.TabIndex = 6;
            this.orderLabel.Text = "0";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("宋体", 15F);
            this.label4.Location = new System.Drawing.Point(599, 136);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(109, 20);
            this.label4.TabIndex = 7;
            this.label4.Text = "已宰头数：";
            // 
            // alreadyLabel
            // 
            this.alreadyLabel.AutoSize = true;
            this.alreadyLabel.Font = new System.Drawing.Font("宋体", 15F);
            this.alreadyLabel.Location = new System.Drawing.Point(700, 136);
            this.alreadyLabel.Name = "alreadyLabel";
            this.alreadyLabel.Size = new System.Drawing.Size(19, 20);
            this.alreadyLabel.TabIndex = 8;
            this.alreadyLabel.Text = "0";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tangScrollBar);
            this.groupBox1.Controls.Add(this.ttPanel);
            this.groupBox1.Controls.Add(this.lblTangTui);
            this.groupBox1.Controls.Add(this.tangGridView);
            this.groupBox1.Location = new System.Drawing.Point(16, 175);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(783, 318);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "烫褪";
            // 
            // tangScrollBar
            // 
            this.tangScrollBar.Location = new System.Drawing.Point(373, 36);
            this.tangScrollBar.Name = "tangScrollBar";
            this.tangScrollBar.Size = new System.Drawing.Size(40, 275);
            this.tangScrollBar.TabIndex = 51;
            // 
            // ttPanel
            // 
            this.ttPanel.Location = new System.Drawing.Point(431, 35);
            this.ttPanel.Name = "ttPanel";
            this.ttPanel.Size = new System.Drawing.Size(337, 276);
            this.ttPanel.TabIndex = 0;
            // 
            // lblTangTui
            // 
            this.lblTangTui.AutoSize = true;
            this.lblTangTui.Font = new System.Drawing.Font("宋体", 15F);
            this.lblTangTui.Location = new System.Drawing.Point(6, -1);
            this.lblTangTui.Name = "lblTangTui";
            this.lblTangTui.Size = new System.Drawing.Size(49, 20);
            this.lblTangTui.TabIndex = 32;
            this.lblTangTui.Text = "烫褪";
            // 
            // tangGridView
            // 
            this.tangGridView.AllowUserToAddRows = false;
            this.tangGridView.AllowUserToDeleteRows = false;
            this.tangGridView.AllowUserToResizeColumns = false;
            this.tangGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.tangGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.tangGridView.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 12F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.tangGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.tangGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tangGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.T_OrderDetail_ID,
            this.T_Finish,
            this.T_Order,
            this.T_Number,
            this.T_Already,
            this.T_FinishBtn});
            this.tangGridView.Location = new System.Drawing.Point(10, 36);
            this.tangGridView.MultiSelect = false;
            this.tangGridView.Name = "tangGridView";
            this.tangGridView.ReadOnly = true;
            this.tangGridView.RowHeadersVisible = false;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(163)))), ((int)(((byte)(218)))));
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            this.tangGridView.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.tangGridView.RowTemplate.Height = 65;
            this.tangGridView.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tangGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.tangGridView.Size = new System.Drawing.Size(363, 275);
            this.tangGridView.TabIndex = 4;
            this.tangGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.tangGridView_CellClick);
            this.tangGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.tangGridView_CellContentClick);
            // 
            // T_OrderDetail_ID
            // 
            this.T_OrderDetail_ID.DataPropertyName = "OrderDetail_ID";
            this.T_OrderDetail_ID.HeaderText = "OrderDetail_ID";
            this.T_OrderDetail_ID.Name = "T_OrderDetail_ID";
            this.T_OrderDetail_ID.ReadOnly = true;
            this.T_OrderDetail_ID.Visible = false;
            // 
            // T_Finish
            // 
            this.T_Finish.DataPropertyName = "Finish";
            this.T_Finish.HeaderText = "Finish";
            this.T_Finish.Name = "T_Finish";
            this.T_Finish.ReadOnly = true;
            this.T_Finish.Visible = false;
            // 
            // T_Order
            // 
            this.T_Order.DataPropertyName = "Order";
            this.T_Order.HeaderText = "屠宰顺序";
            this.T_Order.Name = "T_Order";
            this.T_Order.ReadOnly = true;
            // 
            // T_Number
            // 
            this.T_Number.DataPropertyName = "Number";
            this.T_Number.HeaderText = "头数";
            this.T_Number.Name = "T_Number";
            this.T_Number.ReadOnly = true;
            this.T_Number.Width = 80;
            // 
            // T_Already
            // 
            this.T_Already.DataPropertyName = "Already";
            this.T_Already.HeaderText = "已宰";
            this.T_Already.Name = "T_Already";
            this.T_Already.ReadOnly = true;
            this.T_Already.Width = 80;
            // 
            // T_FinishBtn
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.Padding = new System.Windows.Forms.Padding(5, 10, 5, 10);
            this.T_FinishBtn.DefaultCellStyle = dataGridViewCellStyle4;
            this.T_FinishBtn.HeaderText = "完毕";
            this.T_FinishBtn.Name = "T_FinishBtn";
            this.T_FinishBtn.ReadOnly = true;
            this.T_FinishBtn.Text = "完毕";
            this.T_FinishBtn.UseColumnTextForButtonValue = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.maoScrollBar);
            this.groupBox2.Controls.Add(this.maoGridView);
            this.groupBox2.Controls.Add(this.mbPanel);
            this.groupBox2.Location = new System.Drawing.Point(16, 508);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(783, 330);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "毛剥";
            // 
            // maoScrollBar
            // 
            this.maoScrollBar.Location = new System.Drawing.Point(373, 35);
            this.maoScrollBar.Name = "maoScrollBar";
            this.maoScrollBar.Size = new System.Drawing.Size(40, 278);
            this.maoScrollBar.TabIndex = 52;
            // 
            // maoGridView
            // 
            this.maoGridView.AllowUserToAddRows = false;
            this.maoGridView.AllowUserToDeleteRows = false;
            this.maoGridView.AllowUserToResizeColumns = false;
            this.maoGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.maoGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
            this.maoGridView.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("宋体", 12F);
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.maoGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.maoGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.maoGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.M_OrderDetail_ID,
            this.M_Finish,
            this.M_Order,
            this.M_Number,
            this.M_Already,
            this.M_FinishBtn});
            this.maoGridView.Location = new System.Drawing.Point(10, 35);
            this.maoGridView.MultiSelect = false;
            this.maoGridView.Name = "maoGridView";
            this.maoGridView.ReadOnly = true;
            this.maoGridView.RowHeadersVisible = false;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(163)))), ((int)(((byte)(218)))));
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.Black;
            this.maoGridView.RowsDefaultCellStyle = dataGridViewCellStyle7;
            this.maoGridView.RowTemplate.Height = 65;
            this.maoGridView.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.maoGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.maoGridView.Size = new System.Drawing.Size(363, 278);
            this.maoGridView.TabIndex = 33;
            this.maoGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.maoGridView_CellClick);
            this.maoGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.maoGridView_CellContentClick);
            // 
            // M_OrderDetail_ID
            // 
            this.M_OrderDetail_ID.DataPropertyName = "OrderDetail_ID";
            this.M_OrderDetail_ID.HeaderText = "OrderDetail_ID";
            this.M_OrderDetail_ID.Name = "M_OrderDetail_ID";
            this.M_OrderDetail_ID.ReadOnly = true;
            this.M_OrderDetail_ID.Visible = false;
            // 
            // M_Finish
            // 
            this.M_Finish.DataPropertyName = "Finish";
            this.M_Finish.HeaderText = "Finish";
            this.M_Finish.Name = "M_Finish";
            this.M_Finish.ReadOnly = true;
            this.M_Finish.Visible = false;
            // 
            // M_Order
            // 
            this.M_Order.DataPropertyName = "Order";
            this.M_Order.HeaderText = "屠宰顺序";
            this.M_Order.Name = "M_Order";
            this.M_Order.ReadOnly = true;
            // 
            // M_Number
            // 
            this.M_Number.DataPropertyName = "Number";
            this.M_Number.HeaderText = "头数";
            this.M_Number.Name = "M_Number";
            this.M_Number.ReadOnly = true;
            this.M_Number.Width = 80;
            // 
            // M_Already
            // 
            this.M_Already.DataPropertyName = "Already";
            this.M_Already.HeaderText = "已宰";
            this.M_Already.Name = "M_Already";
            this.M_Already.ReadOnly = true;
            this.M_Already.Width = 80;
            // 
            // M_FinishBtn
            // 
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle8.Padding = new System.Windows.Forms.Padding(5, 10, 5, 10);
            this.M_FinishBtn.DefaultCellStyle = dataGridViewCellStyle8;
            this.M_FinishBtn.HeaderText = "完毕";
            this.M_FinishBtn.Name = "M_FinishBtn";
            this.M_FinishBtn.ReadOnly = true;
            this.M_FinishBtn.Text = "完毕";
            this.M_FinishBtn.UseColumnTextForButtonValue = true;
            // 
            // mbPanel
            // 
            this.mbPanel.Location = new System.Drawing.Point(431, 35);
            this.mbPanel.Name = "mbPanel";
            this.mbPanel.Size = new System.Drawing.Size(337, 278);
            this.mbPanel.TabIndex = 1;
            // 
            // lblMaoBo
            // 
            this.lblMaoBo.AutoSize = true;
            this.lblMaoBo.Font = new System.Drawing.Font("宋体", 15F);
            this.lblMaoBo.Location = new System.Drawing.Point(22, 507);
            this.lblMaoBo.Name = "lblMaoBo";
            this.lblMaoBo.Size = new System.Drawing.Size(49, 20);
            this.lblMaoBo.TabIndex = 32;
            this.lblMaoBo.Text = "毛剥";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.vScrollBar2);
            this.groupBox3.Controls.Add(this.label12);
            this.groupBox3.Controls.Add(this.historyGrid);
            this.groupBox3.Location = new System.Drawing.Point(826, 175);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(520, 663);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "记录";
            // 
            // vScrollBar2
            // 
            this.vScrollBar2.Location = new System.Drawing.Point(479, 36);
            this.vScrollBar2.Name = "vScrollBar2";
            this.vScrollBar2.Size = new System.Drawing.Size(40, 610);
            this.vScrollBar2.TabIndex = 52;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new System.Drawing.Font("宋体", 15F);
            this.label12.Location = new System.Drawing.Point(5, -1);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(49, 20);
            this.label12.TabIndex = 32;
            this.label12.Text = "记录";
            // 
            // historyGrid
            // 
            this.historyGrid.AllowUserToAddRows = false;
            this.historyGrid.AllowUserToDeleteRows = false;
            this.historyGrid.AllowUserToResizeColumns = false;
            this.historyGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.historyGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle9;
            this.historyGrid.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("宋体", 12F);
            dataGridViewCellStyle10.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.historyGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle10;
            this.historyGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.historyGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.H_SID,
            this.H_Livestock_ID,
            this.H_IsDrop,
            this.H_Technics,
            this.H_Index,
            this.H_Order,
            this.H_Technics_Name,
            this.H_Livestock_Name,
            this.H_Weight,
            this.H_Time});
            this.historyGrid.Location = new System.Drawing.Point(1, 36);
            this.historyGrid.MultiSelect = false;
            this.historyGrid.Name = "historyGrid";
            this.historyGrid.ReadOnly = true;
            this.historyGrid.RowHeadersVisible = false;
            dataGridViewCellStyle11.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(163)))), ((int)(((byte)(218)))));
            this.historyGrid.RowsDefaultCellStyle = dataGridViewCellStyle11;
            this.historyGrid.RowTemplate.Height = 40;
            this.historyGrid.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.historyGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.historyGrid.Size = new System.Drawing.Size(478, 610);
            this.historyGrid.TabIndex = 0;
            this.historyGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.historyGrid_CellClick);
            // 
            // H_SID
            // 
            this.H_SID.DataPropertyName = "SID";
            this.H_SID.HeaderText = "SID";
            this.H_SID.Name = "H_SID";
            this.H_SID.ReadOnly = true;
            this.H_SID.Visible = false;
            // 
            // H_Livestock_ID
            // 
            this.H_Livestock_ID.HeaderText = "Livestock_ID";
            this.H_Livestock_ID.Name = "H_Livestock_ID";
            this.H_Livestock_ID.ReadOnly = true;
            this.H_Livestock_ID.Visible = false;
            // 
            // H_IsDrop
            // 
            this.H_IsDrop.DataPropertyName = "IsDrop";
            this.H_IsDrop.HeaderText = "IsDrop";
            this.H_IsDrop.Name = "H_IsDrop";
            this.H_IsDrop.ReadOnly = true;
            this.H_IsDrop.Visible = false;
            // 
            // H_Technics
            // 
            this.H_Technics.DataPropertyName = "Technics";
            this.H_Technics.HeaderText = "Technics";
            this.H_Technics.Name = "H_Technics";
            this.H_Technics.ReadOnly = true;
            this.H_Technics.Visible = false;
            // 
            // H_Index
            // 
            this.H_Index.DataPropertyName = "Index";
            this.H_Index.HeaderText = "序号";
            this.H_Index.Name = "H_Index";
            this.H_Index.ReadOnly = true;
            this.H_Index.Width = 65;
            // 
            // H_Order
            // 
            this.H_Order.DataPropertyName = "Order";
            this.H_Order.HeaderText = "顺序";
            this.H_Order.Name = "H_Order";
            this.H_Order.ReadOnly = true;
            this.H_Order.Width = 65;
            // 
            // H_Technics_Name
            // 
            this.H_Technics_Name.DataPropertyName = "Technics_Name";
            this.H_Technics_Name.HeaderText = "工艺";
            this.H_Technics_Name.Name = "H_Technics_Name";
            this.H_Technics_Name.ReadOnly = true;
            this.H_Technics_Name.Width = 65;
            // 
            // H_Livestock_Name
            // 
            this.H_Livestock_Name.DataPropertyName = "Livestock_Name";
            this.H_Livestock_Name.HeaderText = "级别";
            this.H_Livestock_Name.Name = "H_Livestock_Name";
            this.H_Livestock_Name.ReadOnly = true;
            this.H_Livestock_Name.Width = 110;
            // 
            // H_Weight
            // 
            this.H_Weight.DataPropertyName = "Weight";
            dataGridViewCellStyle12.Format = "#0.######";
            this.H_Weight.DefaultCellStyle = dataGridViewCellStyle12;
            this.H_Weight.HeaderText = "重量";
            this.H_Weight.Name = "H_Weight";
            this.H_Weight.ReadOnly = true;
            this.H_Weight.Width = 70;
            // 
            // H_Time
            // 
            this.H_Time.DataPropertyName = "Time";
            dataGridViewCellStyle13.Format = "HH:mm:ss";
            dataGridViewCellStyle13.NullValue = null;
            this.H_Time.DefaultCellStyle = dataGridViewCellStyle13;
            this.H_Time.HeaderText = "时间";
            this.H_Time.Name = "H_Time";
            this.H_Time.ReadOnly = true;
            // 
            // isPrintCheckBox
            // 
            this.isPrintCheckBox.AutoSize = true;
            this.isPrintCheckBox.Font = new System.Drawing.Font("宋体", 15F);
            this.isPrintCheckBox.Location = new System.Drawing.Point(277, 2);
            this.isPrintCheckBox.Name = "isPrintCheckBox";
            this.isPrintCheckBox.Size = new System.Drawing.Size(108, 24);
            this.isPrintCheckBox.TabIndex = 30;
            this.isPrintCheckBox.Text = "打印条码";
            this.isPrintCheckBox.UseVisualStyleBackColor = true;
            // 
            // printBtn
            // 
            this.printBtn.Font = new System.Drawing.Font("宋体", 15F);
            this.printBtn.Location = new System.Drawing.Point(274, 37);
            this.printBtn.Name = "printBtn";
            this.printBtn.Size = new System.Drawing.Size(102, 43);
            this.printBtn.TabIndex = 29;
            this.printBtn.Text = "打印选中";
            this.printBtn.UseVisualStyleBackColor = true;
            this.printBtn.Click += new System.EventHandler(this.printBtn_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Controls.Add(this.lblChengZhong);
            this.panel1.Location = new System.Drawing.Point(12, 2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(237, 78);
            this.panel1.TabIndex = 28;
            // 
            // lblChengZhong
            // 
            this.lblChengZhong.AutoSize = true;
            this.lblChengZhong.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblChengZhong.ForeColor = System.Drawing.Color.Red;
            this.lblChengZhong.Location = new System.Drawing.Point(15, 18);
            this.lblChengZhong.Name = "lblChengZhong";
            this.lblChengZhong.Size = new System.Drawing.Size(97, 40);
            this.lblChengZhong.TabIndex = 0;
            this.lblChengZhong.Text = "0.00";
            // 
            // butcherTimeInput
            // 
            this.butcherTimeInput.BackColor = System.Drawing.Color.White;
            this.butcherTimeInput.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.butcherTimeInput.Date = new System.Nullable<System.DateTime>(new System.DateTime(2017, 9, 5, 0, 0, 0, 0));
            this.butcherTimeInput.Font = new System.Drawing.Font("宋体", 15F);
            this.butcherTimeInput.Location = new System.Drawing.Point(116, 138);
            this.butcherTimeInput.Name = "butcherTimeInput";
            this.butcherTimeInput.Size = new System.Drawing.Size(133, 30);
            this.butcherTimeInput.TabIndex = 2;
            this.butcherTimeInput.Text = "2017/09/05";
            this.butcherTimeInput.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butcherTimeInput.Type = QUASALIA.WinFormControl.DateTimeType.Date;
            // 
            // configBtn
            // 
            this.configBtn.Font = new System.Drawing.Font("宋体", 15F);
            this.configBtn.Location = new System.Drawing.Point(400, 2);
            this.configBtn.Name = "configBtn";
            this.configBtn.Size = new System.Drawing.Size(102, 42);
            this.configBtn.TabIndex = 34;
            this.configBtn.Text = "称设置";
            this.configBtn.UseVisualStyleBackColor = true;
            this.configBtn.Click += new System.EventHandler(this.configBtn_Click);
            // 
            // stateLabel
            // 
            this.stateLabel.AutoSize = true;
            this.stateLabel.Font = new System.Drawing.Font("宋体", 15F);
            this.stateLabel.ForeColor = System.Drawing.Color.Red;
            this.stateLabel.Location = new System.Drawing.Point(14, 19);
            this.stateLabel.Name = "stateLabel";
            this.stateLabel.Size = new System.Drawing.Size(289, 20);
            this.stateLabel.TabIndex = 35;
            this.stateLabel.Text = "您正在修改序号为 1000 的信息";
            // 
            // modifyPanel
            // 
            this.modifyPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.modifyPanel.Controls.Add(this.cancelBtn);
            this.modifyPanel.Controls.Add(this.stateLabel);
            this.modifyPanel.Location = new System.Drawing.Point(826, 112);
            this.modifyPanel.Name = "modifyPanel";
            this.modifyPanel.Size = new System.Drawing.Size(438, 57);
            this.modifyPanel.TabIndex = 36;
            this.modifyPanel.Visible = false;
            // 
            // cancelBtn
            // 
            this.cancelBtn.Font = new System.Drawing.Font("宋体", 15F);
            this.cancelBtn.ForeColor = System.Drawing.Color.Red;
            this.cancelBtn.Location = new System.Drawing.Point(330, 6);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(102, 43);
            this.cancelBtn.TabIndex = 36;
            this.cancelBtn.Text = "取消";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // discontBtn
            // 
            this.discontBtn.Font = new System.Drawing.Font("宋体", 15F);
            this.discontBtn.Location = new System.Drawing.Point(400, 50);
            this.discontBtn.Name = "discontBtn";
            this.discontBtn.Size = new System.Drawing.Size(102, 42);
            this.discontBtn.TabIndex = 37;
            this.discontBtn.Text = "扣重项";
            this.discontBtn.UseVisualStyleBackColor = true;
            this.discontBtn.Click += new System.EventHandler(this.discontBtn_Click);
            // 
            // discontPanel
            // 
            this.discontPanel.Location = new System.Drawing.Point(1356, 182);
            this.discontPanel.Name = "discontPanel";
            this.discontPanel.Size = new System.Drawing.Size(71, 656);
            this.discontPanel.TabIndex = 33;
            // 
            // statePic
            // 
            this.statePic.ErrorImage = null;
            this.statePic.InitialImage = null;
            this.statePic.Location = new System.Drawing.Point(274, 93);
            this.statePic.Name = "statePic";
            this.statePic.Size = new System.Drawing.Size(30, 30);
            this.statePic.TabIndex = 38;
            this.statePic.TabStop = false;
            // 
            // btnDeleteSelected
            // 
            this.btnDeleteSelected.Font = new System.Drawing.Font("宋体", 15F);
            this.btnDeleteSelected.Location = new System.Drawing.Point(1197, 14);
            this.btnDeleteSelected.Name = "btnDeleteSelected";
            this.btnDeleteSelected.Size = new System.Drawing.Size(102, 54);
            this.btnDeleteSelected.TabIndex = 34;
            this.btnDeleteSelected.Text = "删除选中";
            this.btnDeleteSelected.UseVisualStyleBackColor = true;
            this.btnDeleteSelected.Click += new System.EventHandler(this.btnDeleteSelected_Click);
            // 
            // lblSucessed
            // 
            this.lblSucessed.BackColor = System.Drawing.Color.Lime;
            this.lblSucessed.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSucessed.ForeColor = System.Drawing.Color.Red;
            this.lblSucessed.Location = new System.Drawing.Point(785, 70);
            this.lblSucessed.Name = "lblSucessed";
            this.lblSucessed.Size = new System.Drawing.Size(267, 39);
            this.lblSucessed.TabIndex = 39;
            this.lblSucessed.Text = "插入级别成功";
            this.lblSucessed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblSucessed.Visible = false;
            // 
            // dropPigBtn
            // 
            this.dropPigBtn.Font = new System.Drawing.Font("宋体", 15F);
            this.dropPigBtn.Location = new System.Drawing.Point(1071, 14);
            this.dropPigBtn.Name = "dropPigBtn";
            this.dropPigBtn.Size = new System.Drawing.Size(102, 54);
            this.dropPigBtn.TabIndex = 40;
            this.dropPigBtn.Text = "掉猪";
            this.dropPigBtn.UseVisualStyleBackColor = true;
            this.dropPigBtn.Click += new System.EventHandler(this.dropPigBtn_Click);
            // 
            // btnStartWeight
            // 
            this.btnStartWeight.Font = new System.Drawing.Font("宋体", 15F);
            this.btnStartWeight.Location = new System.Drawing.Point(12, 85);
            this.btnStartWeight.Name = "btnStartWeight";
            this.btnStartWeight.Size = new System.Drawing.Size(109, 42);
            this.btnStartWeight.TabIndex = 41;
            this.btnStartWeight.Text = "启用称重";
            this.btnStartWeight.UseVisualStyleBackColor = true;
            this.btnStartWeight.Click += new System.EventHandler(this.btnStartWeight_Click);
            // 
            // btnStopWeight
            // 
            this.btnStopWeight.Enabled = false;
            this.btnStopWeight.Font = new System.Drawing.Font("宋体", 15F);
            this.btnStopWeight.Location = new System.Drawing.Point(140, 85);
            this.btnStopWeight.Name = "btnStopWeight";
            this.btnStopWeight.Size = new System.Drawing.Size(109, 42);
            this.btnStopWeight.TabIndex = 41;
            this.btnStopWeight.Text = "停止称重";
            this.btnStopWeight.UseVisualStyleBackColor = true;
            this.btnStopWeight.Click += new System.EventHandler(this.btnStopWeight_Click);
            // 
            // dataConfirmBtn
            // 
            this.dataConfirmBtn.Font = new System.Drawing.Font("宋体", 15F);
            this.dataConfirmBtn.Location = new System.Drawing.Point(1321, 14);
            this.dataConfirmBtn.Name = "dataConfirmBtn";
            this.dataConfirmBtn.Size = new System.Drawing.Size(102, 54);
            this.dataConfirmBtn.TabIndex = 42;
            this.dataConfirmBtn.Text = "数据校验";
            this.dataConfirmBtn.UseVisualStyleBackColor = true;
            this.dataConfirmBtn.Click += new System.EventHandler(this.dataConfirmBtn_Click);
            // 
            // GradeFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1438, 845);
            this.Controls.Add(this.dataConfirmBtn);
            this.Controls.Add(this.btnStopWeight);
            this.Controls.Add(this.btnStartWeight);
            this.Controls.Add(this.dropPigBtn);
            this.Controls.Add(this.lblSucessed);
            this.Controls.Add(this.statePic);
            this.Controls.Add(this.discontPanel);
            this.Controls.Add(this.lblMaoBo);
            this.Controls.Add(this.discontBtn);
            this.Controls.Add(this.modifyPanel);
            this.Controls.Add(this.btnDeleteSelected);
            this.Controls.Add(this.configBtn);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.isPrintCheckBox);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.printBtn);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.alreadyLabel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.orderLabel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.syncBtn);
            this.Controls.Add(this.butcherTimeInput);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "GradeFrom";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "称重定级";
            this.Load += new System.EventHandler(this.GradeFrom_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tangGridView)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.maoGridView)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.historyGrid)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.modifyPanel.ResumeLayout(false);
            this.modifyPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.statePic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Designer-created controls. The grid column names such as T_Finish, M_OrderDetail_ID and
        /// H_SID are the keys the code uses to read cell values.
        /// </summary>
        private Label label1;
        private UDatePicker butcherTimeInput;
        private Button syncBtn;
        private UDataGridView tangGridView;
        private Label label2;
        private Label orderLabel;
        private Label label4;
        private Label alreadyLabel;
        private GroupBox groupBox1;
        private FlowLayoutPanel ttPanel;
        private GroupBox groupBox2;
        private FlowLayoutPanel mbPanel;
        private GroupBox groupBox3;
        private CheckBox isPrintCheckBox;
        private Button printBtn;
        private Panel panel1;
        private Label lblChengZhong;
        private Label lblMaoBo;
        private Label label12;
        private UDataGridView historyGrid;
        private Label lblTangTui;
        private Button configBtn;
        private Label stateLabel;
        private Panel modifyPanel;
        private Button cancelBtn;
        private Button discontBtn;
        private FlowLayoutPanel discontPanel;
        private VScrollBar vScrollBar2;
        private VScrollBar tangScrollBar;
        private VScrollBar maoScrollBar;
        private UDataGridView maoGridView;
        private PictureBox statePic;
        private Button btnDeleteSelected;
        private DataGridViewTextBoxColumn T_OrderDetail_ID;
        private DataGridViewTextBoxColumn T_Finish;
        private DataGridViewTextBoxColumn T_Order;
        private DataGridViewTextBoxColumn T_Number;
        private DataGridViewTextBoxColumn T_Already;
        private DataGridViewButtonColumn T_FinishBtn;
        private DataGridViewTextBoxColumn M_OrderDetail_ID;
        private DataGridViewTextBoxColumn M_Finish;
        private DataGridViewTextBoxColumn M_Order;
        private DataGridViewTextBoxColumn M_Number;
        private DataGridViewTextBoxColumn M_Already;
        private DataGridViewButtonColumn M_FinishBtn;
        private Label lblSucessed;
        private Button dropPigBtn;
        private Button btnStartWeight;
        private Button btnStopWeight;
        private Button dataConfirmBtn;
        private DataGridViewTextBoxColumn H_SID;
        private DataGridViewTextBoxColumn H_Livestock_ID;
        private DataGridViewTextBoxColumn H_IsDrop;
        private DataGridViewTextBoxColumn H_Technics;
        private DataGridViewTextBoxColumn H_Index;
        private DataGridViewTextBoxColumn H_Order;
        private DataGridViewTextBoxColumn H_Technics_Name;
        private DataGridViewTextBoxColumn H_Livestock_Name;
        private DataGridViewTextBoxColumn H_Weight;
        private DataGridViewTextBoxColumn H_Time;
        #endregion
    }
}
