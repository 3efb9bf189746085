/*
 * Runs three workflows on one window, all for a chosen date: recording grade, pens and
 * abnormal-item counts for weigh bills; building a butcher order from weigh bills that still have
 * head left to schedule; and recording and printing urgent-butcher counts. Each tab fetches a list
 * through the RPC helpers, binds it to a grid, and remembers the last clicked item by ID so that
 * every rebind can find and repaint that row. Refreshes run on worker threads that loop forever,
 * pushing each pass onto the UI thread with Invoke and then sleeping 5 seconds. Toggle buttons
 * start and abort these threads, and closing the form aborts any that are still running. On-screen
 * keypads feed digits through GetAfterNumber into whichever value is the current input target.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BO.BO;
using BO.BO.Bill;
using BO.Utils;
using BO.Utils.BillRpc;
using QUASALIA.WinFormControl;

namespace QualityAndOrder
{
    public partial class QualityOrderForm : Form, IAfterLogin
    {
        /// <summary>
        /// Grade pairs from base info. Item1 is parsed as a long ID when committing and is also
        /// used in the button Name "_"+Item1. Item2 is the button text.
        /// </summary>
        private List<Tuple<string, string>> hogGradeList;
        /// <summary>
        /// Pens grouped by Part. AddHouseBtn turns each part into one tab page, and each entry in
        /// its Details list (ID, name) into one pen button.
        /// </summary>
        private List<HouseSplitEntity> houseList;
        /// <summary>
        /// Rows of sanctionGrid, each holding up to three abnormal-item slots. The same instances
        /// stay bound for the life of the form. The keypad, Tab1AppToUI and ResetTab1Controls all
        /// edit them in place and then call Refresh.
        /// </summary>
        private List<SanctionSplit3Part> sanctionList;
        /// <summary>
        /// Latest weigh-bill list for testTimeInput's date. It is replaced on every sync pass and
        /// after every commit.
        /// </summary>
        private List<HouseAndSanctionList> weightBills;
        /// <summary>
        /// Edit object for the selected weigh bill. Tab1AppToUI loads it from the server,
        /// GetDataFromUI overwrites its fields from the controls, and commitBtn_Click sends it and
        /// then sets it back to null.
        /// </summary>
        private HouseAndSanctionEdit Dmo;
        /// <summary>
        /// Worker that refreshes weightBillGrid. It is started and aborted by syncBtn_Click and
        /// aborted on FormClosing.
        /// </summary>
        private Thread syncThread;

        /// <summary>
        /// Colours for selected and unselected grade and pen buttons. The selected back colour
        /// matches the grids' selection colour.
        /// </summary>
        private readonly Color btnSelectForeColor = Color.FromArgb(255, 255, 255);
        private readonly Color btnSelectBackColor = Color.FromArgb(66, 163, 218);
        private Color btnUnSelectForeColor = SystemColors.ControlText;
        private Color btnUnSelectBackColor = Color.FromArgb(225, 225, 225);

        /// <summary>
        /// Tab 1 row the user picked. After each rebind it is swapped for the matching new bound
        /// object, found by ID, so its AlreadyHouse value stays current.
        /// </summary>
        private HouseAndSanctionList lastFirstSelect = null;

        /// <summary>
        /// Keypad target for tab 1. A value of 1 sends digits to numberBox and 2 sends them to the
        /// current sanctionGrid cell. Focus events and ResetTab1Controls switch it.
        /// </summary>
        private int flag = 1;

        /// <summary>
        /// Every grade button, searched by Name when a saved grade is shown again.
        /// </summary>
        private List<Button> hogGradeBtn = new List<Button>();
        private List<Button> houseBtn = new List<Button>();
        /// <summary>
        /// Only selected grade button, or null. Grades act as a single-select toggle.
        /// </summary>
        private Button currentBtn = null;
        /// <summary>
        /// Selected pen buttons. Pens are multi-select, and every entry here becomes one house
        /// detail on commit.
        /// </summary>
        private List<Button> houseSelectedBtn = new List<Button>();

        #region Tab2 Var

        /// <summary>
        /// Unscheduled weigh bills last fetched for preOrderGrid.
        /// </summary>
        private List<NeedOrderEntity> needOrderList = null;
        /// <summary>
        /// Order details last fetched for orderGrid.
        /// </summary>
        private List<OrderDetail> orderList = null;
        /// <summary>
        /// Worker that refreshes orderGrid, toggled by butcherSearch.
        /// </summary>
        private Thread orderSyncTask = null;
        /// <summary>
        /// Worker that refreshes preOrderGrid, toggled by tab2SyncBtn.
        /// </summary>
        private Thread bt2SyncTask = null;
        /// <summary>
        /// Pre-order row picked through its order-button column. It is the source of the row that a
        /// click on that button inserts.
        /// </summary>
        private NeedOrderEntity lastPreOrder = null;
        /// <summary>
        /// Selected order row. The keypad edits its PlanNumber locally, and BindOrderGrid copies
        /// that unsaved value into each fresh list so a refresh does not wipe what was typed.
        /// </summary>
        private OrderDetail lastOrderDetail = null;
        /// <summary>
        /// First displayed row index of orderGrid (r1Roll) and preOrderGrid (r2Roll), or -1 when no
        /// scroll has happened. Each rebind reapplies it.
        /// </summary>
        private int r1Roll = -1, r2Roll = -1;

        #endregion

        #region Tab3 Var

        /// <summary>
        /// Urgent-butcher rows last fetched for orderGrid3.
        /// </summary>
        private List<SelectHurryList> hurryList = null;
        private Thread bt3SyncTask = null;
        /// <summary>
        /// Selected urgent-butcher row. Its keypad-edited HurryNumber is carried over each refresh
        /// in the same way as lastOrderDetail.
        /// </summary>
        private SelectHurryList lastHurry = null;
        /// <summary>
        /// Saved first displayed row index for orderGrid3, or -1.
        /// </summary>
        private int r4Roll = -1;

        #endregion

        /// <summary>
        /// Saved first displayed row index for weightBillGrid, or -1. It is set by vScrollBar1 and
        /// reapplied after each rebind.
        /// </summary>
        private int firstRoll = -1;

        public string RoleName => "验质员";

        /// <summary>
        /// Returns this same instance rather than building a new form.
        /// </summary>
        public Form Generate()
        {
            return this;
        }

        /// <summary>
        /// Base data is fetched synchronously before any button is built, because the Add methods
        /// loop over those lists. Any exception from these RPC calls propagates out of the
        /// constructor.
        /// </summary>
        public QualityOrderForm()
        {
            InitializeComponent();

            // Replaces the fixed date set in InitializeComponent, so the first sync fetches
            // today's weigh bills.
            testTimeInput.Date = DateTime.Today;

            // Keeps the window caption equal to the text of the selected top tab.
            uTabControl1.Selected += (sender, e) =>
            {
                Text = e.TabPage.Text;
            };

            // With automatic columns off, only the declared columns appear, and each binds through
            // its DataPropertyName. The hidden ID and flag columns that the code reads by name
            // therefore always exist.
            sanctionGrid.AutoGenerateColumns = false;
            weightBillGrid.AutoGenerateColumns = false;
            weightBillGrid.DataSource = null;

            // These three lists must be loaded before AddHogGradeBtn, BindSanctionGrid and
            // AddHouseBtn run, because those methods iterate them.
            hogGradeList = BaseInfoRpcUtil.GetBaseInfoEntity("GetHogGradeList");
            houseList = HouseSplitEntity.Init(BaseInfoRpcUtil.GetBaseInfoEntity("GetLiveColonyHouseList"));
            sanctionList = SanctionSplit3Part.Init(BaseInfoRpcUtil.GetSanctionList());

            AddKeyPadForTab1();

            AddHogGradeBtn();

            BindSanctionGrid();

            AddHouseBtn();

            // Keypad routing: focusing the abnormal-item grid makes the keypad edit its cells, and
            // numberBox losing focus sets the target back to numberBox.
            numberBox.LostFocus += (sender, e) => { flag = 1; }; //数字录入

            sanctionGrid.GotFocus += (sender, e) => { flag = 2; }; //异常录入

            // Threads created with new Thread are foreground threads by default. A loop that is
            // still running would keep the process alive after this form closes, so each live
            // worker is aborted here.
            FormClosing += (param0, param1) =>
            {
                if (syncThread != null && syncThread.IsAlive)
                {
                    syncThread.Abort();
                }

                if (orderSyncTask != null && orderSyncTask.IsAlive)
                {
                    orderSyncTask.Abort();
                }

                if (bt2SyncTask != null && bt2SyncTask.IsAlive)
                {
                    bt2SyncTask.Abort();
                }

                if (bt3SyncTask != null && bt3SyncTask.IsAlive)
                {
                    bt3SyncTask.Abort();
                }
            };
            // Tab 2 and tab 3 set their own dates, disable automatic columns and build their own
            // keypads.
            Tab2Init();
            Tab3Init();
        }

        /// <summary>
        /// Loops until the thread is aborted. The fetch and the bind both run inside Invoke, so the
        /// RPC call executes on the UI thread and the worker only sets the 5-second pace. Invoke
        /// blocks the worker until each pass finishes.
        /// </summary>
        private void SyncTask()
        {
            while (true)
            {
                Invoke(new InvokeHandler(() =>
                {
                    // The date is read on each pass, so a date change takes effect on the next
                    // cycle.
                    weightBills = HouseAndSanctionRpc.GetHouseAndSanctionList(testTimeInput.Date.Value);
                    BindWeightBillGrid();
                    BindNumberLabel();
                }));

                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindWeightBillGrid()
        {
            // LINQ OrderBy is stable, so the second sort groups by AlreadyHouse and keeps ID order
            // within each group. Example: IDs 2 (done), 9 and 4 sort by ID to 2, 4, 9, then by
            // flag to 4, 9, 2, so unfinished bills come first.
            weightBillGrid.DataSource = weightBills.OrderBy(x => x.ID).OrderBy(x => x.AlreadyHouse).ToList();

            //给选中的选定颜色
            if (lastFirstSelect == null)
            {
                // When nothing is remembered, the grid's current row after rebinding is adopted.
                // If that bill is already done it is dropped again and only painted as finished.
                if (weightBillGrid.CurrentRow != null)
                {
                    lastFirstSelect = weightBillGrid.CurrentRow.DataBoundItem as HouseAndSanctionList;
                    if (lastFirstSelect.AlreadyHouse)
                    {
                        lastFirstSelect = null;
                        weightBillGrid.CurrentRow.DefaultCellStyle.BackColor = Color.YellowGreen; //验质完成
                    }
                }
            }

            // Every finished row is painted YellowGreen. The remembered row, matched by ID, is
            // then painted Yellow if it is finished, or the selection colour otherwise. Its
            // reference is swapped for the new bound object.
            foreach (DataGridViewRow row in weightBillGrid.Rows)
            {
                // The unboxing casts expect AlreadyHouse and ID values to be a non-null bool and
                // long.
                if ((bool) row.Cells["W_AlreadyHouse"].Value)
                {
                    row.DefaultCellStyle.BackColor = Color.YellowGreen; //验质完成
                }

                if (lastFirstSelect == null) continue;
                if (lastFirstSelect.ID == (long) row.Cells["W_ID"].Value)
                {
                    lastFirstSelect = row.DataBoundItem as HouseAndSanctionList;
                    if (lastFirstSelect.AlreadyHouse)
                    {
                        row.DefaultCellStyle.BackColor = Color.Yellow; //验质完成，继续修改
                    }
                    else
                    {
                        row.DefaultCellStyle.BackColor = weightBillGrid.RowsDefaultCellStyle.SelectionBackColor;
                    }
                }
            }
            // ClearSelection stops the grid's own highlight from covering the painted row colours.
            // Restoring the scroll row can fail when the list has shrunk below the saved index,
            // and the catch then resets firstRoll to -1 so later passes stop trying.
            InitScrollBar();
            weightBillGrid.ClearSelection();
            try
            {
                if (firstRoll != -1)
                {
                    weightBillGrid.FirstDisplayedScrollingRowIndex =firstRoll;
                }
            }
            catch
            {
                firstRoll = -1;
            }
            weightBillGrid.Refresh();
        }


        /// <summary>
        /// 添加Tab1数字按钮
        /// </summary>
        private void AddKeyPadForTab1()
        {
            // Digit keys 1 to 9. Each click goes to numberBox or to the sanction cell, depending
            // on flag.
            for (var i = 1; i < 10; i++)
            {
                var btn = new Button
                {
                    Name = "_" + i,
                    Text = i.ToString(),
                    Size = new Size(80, 60),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Margin = new Padding {All = 10},
                    Font = new Font("宋体", 15F)
                };
                btn.Click += (sender, e) =>
                {
                    if (flag == 1)
                    {
                        // Digits are kept as text here. The value is parsed with int.Parse only at
                        // commit.
                        numberBox.Text += btn.Text;
                    }
                    else if (flag == 2)
                    {
                        InputSanctionNumber(btn.Text);
                    }
                };
                keyBoardPanel.Controls.Add(btn);
            }
            {
                var btn = new Button
                {
                    Name = "_0",
                    Text = "0",
                    Size = new Size(80, 60),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Margin = new Padding {All = 10},
                    Font = new Font("宋体", 15F)
                };
                // In numberBox a 0 is appended only after another digit, so the count never starts
                // with 0: pressing 0 then 5 gives "5".
                btn.Click += (sender, e) =>
                {
                    if (flag == 1)
                    {
                        if (!string.IsNullOrEmpty(numberBox.Text))
                        {
                            numberBox.Text += "0";
                        }
                    }
                    else if (flag == 2)
                    {
                        InputSanctionNumber("0");
                    }
                };
                keyBoardPanel.Controls.Add(btn);

                var back = new Button
                {
                    Name = "_back",
                    Text = "←",
                    Size = new Size(80, 60),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Margin = new Padding {All = 10},
                    Font = new Font("宋体", 15F)
                };
                // Backspace removes the last character, and does nothing when the box is empty.
                back.Click += (sender, e) =>
                {
                    if (flag == 1)
                    {
                        if (!string.IsNullOrEmpty(numberBox.Text))
                        {
                            numberBox.Text = numberBox.Text.Substring(0, numberBox.Text.Length - 1);
                        }
                    }
                    else if (flag == 2)
                    {
                        InputSanctionNumber("←");
                    }
                };
                keyBoardPanel.Controls.Add(back);

                var clear = new Button
                {
                    Name = "_clear",
                    Text = "清空",
                    Size = new Size(80, 60),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Margin = new Padding {All = 10},
                    Font = new Font("宋体", 15F)
                };
                // Clears the box, or sets the selected sanction slot to null.
                clear.Click += (sender, e) =>
                {
                    if (flag == 1)
                    {
                        numberBox.Text = string.Empty;
                    }
                    else if (flag == 2)
                    {
                        InputSanctionNumber("清空");
                    }
                };
                keyBoardPanel.Controls.Add(clear);
            }
        }

        /// <summary>
        /// Maps the selected column to one of the three slots in the row. Columns 0–1 go to slot 1,
        /// columns 2–3 to slot 2, and 4 or higher to slot 3; for example column 3 (S_Number2) takes
        /// the index &gt; 1 branch. A slot whose Sanction_ID is 0 is treated as empty and the key
        /// is ignored. With no current cell it throws, and the message is the prompt.
        /// </summary>
        private void InputSanctionNumber(string input)
        {
            if (sanctionGrid.CurrentCell == null)
            {
                throw new Exception("请选择一项异常");
            }
            var item = sanctionGrid.CurrentRow.DataBoundItem as SanctionSplit3Part;
            var index = sanctionGrid.SelectedCells[0].ColumnIndex;
            // The columns above 5 hold hidden IDs, so in practice only columns 4 and 5 reach the
            // slot 3 branch.
            if (index > 3)
            {
                if (item.Sanction_ID3 == 0) return;
                item.Number3 = GetAfterNumber(item.Number3, input);
            }
            else if (index > 1)
            {
                if (item.Sanction_ID2 == 0) return;
                item.Number2 = GetAfterNumber(item.Number2, input);
            }
            else
            {
                if (item.Sanction_ID1 == 0) return;
                item.Number1 = GetAfterNumber(item.Number1, input);
            }
            sanctionGrid.Refresh();
        }

        /// <summary>
        /// Treats a nullable int as a string of digits. "0" on null stays null and 12 becomes 120.
        /// "←" turns 125 into 12 and 7 into null. "清空" gives null. A digit turns null+"3" into 3
        /// and 12+"3" into 123. Building a value past int.MaxValue makes int.Parse throw
        /// OverflowException.
        /// </summary>
        private int? GetAfterNumber(int? oldValue, string input)
        {
            switch (input)
            {
                    case "0":
                        if (oldValue != null)
                        {
                            return int.Parse(oldValue + "0");
                        }
                        // Reached only for "0" or "←" on a null value, which leaves the value
                        // null.
                        break;
                case "←":
                    if (oldValue != null)
                    {
                        var number = oldValue.ToString();
                        number = number.Substring(0, number.Length - 1);
                        return string.IsNullOrEmpty(number) ? null : (int?) int.Parse(number);
                    }
                    break;
                case "清空":
                    return null;
                default:
                    var si = "";
                    if (oldValue != null)
                    {
                        si = oldValue.ToString();
                    }
                    si += input;
                    return int.Parse(si);
            }
            return null;
        }

        /// <summary>
        /// 添加屠宰等级
        /// </summary>
        private void AddHogGradeBtn()
        {
            // One toggle button per grade. Tag keeps the tuple for commit, and Name "_"+ID lets
            // Tab1AppToUI find the button from a saved HogGrade_ID.
            foreach (var item in hogGradeList)
            {
                var btn = new Button
                {
                    Name = "_" + item.Item1,
                    Tag = item,
                    Text = item.Item2,
                    Size = new Size(80, 60),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Margin = new Padding {Left = 20, Top = 5},
                    Font = new Font("宋体", 15F),
                    BackColor = btnUnSelectBackColor
                };
                // Single-select toggle: the old button is always cleared first. Clicking a
                // different button selects it, and clicking the same button leaves nothing
                // selected.
                btn.Click += (sender, e) =>
                {
                    if (currentBtn != null)
                    {
                        //原来的置为未选中
                        SetBtnUnCheck(currentBtn);
                    }
                    if (currentBtn != btn)
                    {
                        currentBtn = btn;
                        SetBtnChecked(currentBtn);
                    }
                    else
                    {
                        currentBtn = null;
                    }
                };
                hogGradeBtn.Add(btn);
                hogGradePanel.Controls.Add(btn);
            }
        }

        /// <summary>
        /// 绑定异常数量
        /// </summary>
        private void BindSanctionGrid()
        {
            // Binds the shared sanctionList once. Later edits change these same objects and only
            // need Refresh.
            sanctionGrid.DataSource = sanctionList;
            sanctionGrid.Refresh();
        }

        //添加配置页
        private void AddHouseBtn()
        {
            // Builds one tab page per pen part with at most 48 buttons per page. Pages =
            // ceil(count/48): 100 pens gives 2 full pages plus a remainder of 4, so 3 pages. A
            // part with more than one page gets a docked pager of numbered buttons with only page
            // 1 visible; a single page fills the tab instead.
            const int numbePerPage = 48;
            foreach (var part in houseList) //设置标签页
            {
                var tabPage = new TabPage(part.Part);
                tabPage.Name = string.Format("house_{0}", part.Part);
                // An empty part gives 0 pages and an empty tab page.
                var pageNumber = part.Details.Count/numbePerPage;
                if (part.Details.Count%numbePerPage != 0)
                {
                    pageNumber++;
                }
                FlowLayoutPanel pageBtnPanel = null;
                for (var i = 0; i < pageNumber; i++) //每个标签页设置N个数量标签
                {
                    var houseFlow = new FlowLayoutPanel
                    {
                        RightToLeft = RightToLeft.No,
                        Name = string.Format("houseFlow_{0}", part.Part),
                        BorderStyle = BorderStyle.FixedSingle,
                    };
                    // The pager panel is created on the first page, and each later page panel
                    // starts hidden.
                    if (pageNumber > 1)
                    {
                        //先加数量标签
                        if (i == 0)
                        {
                            pageBtnPanel = new FlowLayoutPanel
                            {
                                Dock = DockStyle.Bottom,
                                Height = 65,
                                RightToLeft = RightToLeft.No,
                                BorderStyle = BorderStyle.FixedSingle,
                            };
                            pageBtnPanel.Location = new Point(3, 427);
                        }
                        else
                        {
                            houseFlow.Visible = false;
                        }
                        // Each pager button's Tag holds its page panel, and the click handler
                        // compares Tags to decide which page is visible.
                        var btn = new Button
                        {
                            Text = (i + 1).ToString(),
                            Tag = houseFlow,
                            Size = new Size(75, 55),
                            TextAlign = ContentAlignment.MiddleCenter,
                            Margin = new Padding {All = 5},
                            Font = new Font("宋体", 15F)
                        };
                        pageBtnPanel.Controls.Add(btn);
                        btn.Click += (sender, e) =>
                        {
                            var flow = btn.Tag as FlowLayoutPanel;
                            // Shows only the page whose panel is the clicked button's Tag and
                            // hides the rest.
                            foreach (var child in pageBtnPanel.Controls)
                            {
                                var btn2 = child as Button;
                                var showFlow = btn2.Tag as FlowLayoutPanel;
                                showFlow.Visible = flow == showFlow;
                            }
                        };
                        // Fixed size leaves room above the 65-pixel pager, whereas a single page
                        // docks to fill the tab.
                        houseFlow.Width = 709;
                        houseFlow.Height = 422;
                    }
                    else
                    {
                        houseFlow.Dock = DockStyle.Fill;
                    }
                    tabPage.Controls.Add(houseFlow);
                    if (pageBtnPanel != null)
                    {
                        tabPage.Controls.Add(pageBtnPanel);
                    }
                    // startIndex is an index into the whole Details list, so page i starts at
                    // i*48. Because 48 is a multiple of 8, the spacing pattern below lines up on
                    // every page.
                    var startIndex = i*numbePerPage;
                    for (var j = 0; j < numbePerPage; j++) 
                    {
                        // The fourth button in each run of eight (1-based positions 4, 12, 20, …)
                        // gets a 15-pixel right margin, which splits every row into two groups of
                        // four.
                        var margin = new Padding {All = 5};
                        if ((startIndex + 1)%8 != 0)
                        {
                            if ((startIndex + 1)%4 == 0)
                            {
                                margin = new Padding(5, 5, 15, 5);
                            }
                        }
                        var tag = part.Details[startIndex];
                        var btn = new Button
                        {
                            Name = "_" + tag.Item1,
                            Tag = tag,
                            Text = tag.Item2,
                            Size = new Size(77, 60),
                            TextAlign = ContentAlignment.MiddleCenter,
                            Margin = margin,
                            Font = new Font("宋体", 12F),
                            BackColor = btnUnSelectBackColor
                        };
                        // Multi-select toggle: a click adds the button to houseSelectedBtn with
                        // the selected colours, or removes it and restores the unselected colours.
                        btn.Click += (sender, e) =>
                        {
                            if (houseSelectedBtn.Contains(btn))
                            {
                                btn.BackColor = btnUnSelectBackColor;
                                btn.ForeColor = btnUnSelectForeColor;
                                houseSelectedBtn.Remove(btn);
                                return;
                            }
                            btn.BackColor = btnSelectBackColor;
                            btn.ForeColor = btnSelectForeColor;
                            houseSelectedBtn.Add(btn);
                        };
                        houseBtn.Add(btn);
                        houseFlow.Controls.Add(btn);
                        startIndex++;

                        // Stops when the last pen is placed, so the final page can hold fewer than
                        // 48 buttons.
                        if (startIndex == part.Details.Count)
                        {
                            break;
                        }
                    }
                }
                housePanel.TabPages.Add(tabPage);
            }
            // Opens the pen tabs on the last page added.
            if (housePanel.TabPages.Count != 0)
            {
                housePanel.SelectedIndex = housePanel.TabPages.Count - 1;
            }
        }

        /// <summary>
        /// Shared by the close buttons on all three tabs.
        /// </summary>
        private void closeBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// GetDataFromUI validates input and throws before any RPC call, so incomplete input saves
        /// nothing. After saving, Dmo is cleared so the next commit rebuilds it from
        /// lastFirstSelect. The list and total are then refetched and the inputs reset. A true
        /// result from the save changes only the message shown.
        /// </summary>
        private void commitBtn_Click(object sender, EventArgs e)
        {
            GetDataFromUI();
            var repeateOrder=HouseAndSanctionRpc.UpdateInsertHouseAndSanction(Dmo);
            Dmo = null;
            weightBills = HouseAndSanctionRpc.GetHouseAndSanctionList(testTimeInput.Date.Value);
            BindWeightBillGrid();
            BindNumberLabel();
            ResetTab1Controls();
            if (repeateOrder)
            {
                UMessageBox.Show(string.Format("提交完毕！{0} 磅单出现多次排宰", Environment.NewLine),"注意");
            }
            else
            {
                UMessageBox.Show("提交成功！");
            }
        }

        /// <summary>
        /// Toggles the refresh loop. A new Thread is created on each start because a finished or
        /// aborted thread cannot be restarted. The button turns green while the loop runs.
        /// </summary>
        private void syncBtn_Click(object sender, EventArgs e)
        {
            if (syncThread == null || !syncThread.IsAlive)
            {
                syncThread = new Thread(SyncTask);
                syncThread.Start();
                syncBtn.BackColor = Color.FromArgb(15, 215, 107);
                syncBtn.ForeColor = Color.White;
            }
            else
            {
                syncThread.Abort();
                syncBtn.BackColor = SystemColors.Control;
                syncBtn.ForeColor = SystemColors.ControlText;
            }
        }

        private void BindNumberLabel()
        {
            // Total head count for the date, as reported by the server.
            var number = HouseAndSanctionRpc.GetDetailTotalNumber(testTimeInput.Date.Value);
            inHouseNumberLabel.Text = string.Format("{0}", number);
        }

        /// <summary>
        /// 获取UI传过来的数据
        /// </summary>
        private void GetDataFromUI()
        {
            // With no loaded Dmo, a picked row is required and a new edit object is built from its
            // ID. A loaded Dmo keeps its ID, but both detail lists are emptied so they are rebuilt
            // entirely from the controls. A validation throw below leaves Dmo assigned with empty
            // lists.
            if (Dmo == null)
            {
                if (lastFirstSelect == null)
                {
                    throw new Exception("请选择需要处理的记录");
                }
                Dmo = new HouseAndSanctionEdit();
                Dmo.ID = lastFirstSelect.ID;
            }
            else
            {
                Dmo.HouseDetails.Clear();
                Dmo.SanctionDetails.Clear();
            }
            if (string.IsNullOrEmpty(numberBox.Text))
            {
                throw new Exception("数量不能为空");
            }
            if (currentBtn == null)
            {
                throw new Exception("请选等级");
            }
            if (houseSelectedBtn.Count == 0)
            {
                throw new Exception("请选择圈舍");
            }
            // Each selected pen becomes one house detail. Index is computed after the add, so the
            // maximum includes the new detail's own initial Index; if that starts at 0 the details
            // are numbered 1, 2, 3.
            foreach (var item in houseSelectedBtn)
            {
                // The pen ID text must parse as a long, otherwise long.Parse throws.
                var items = item.Tag as Tuple<string, string>;
                var detail = new WeightBill_HouseDetail
                {
                    WeightBill_ID = Dmo.ID,
                    LiveColonyHouse_ID = long.Parse(items.Item1),
                    LiveColonyHouse_Name = items.Item2
                };
                Dmo.HouseDetails.Add(detail);
                detail.Index = Dmo.HouseDetails.Max(x => x.Index) + 1;
            }
            var item1 = currentBtn.Tag as Tuple<string, string>;
            Dmo.HogGrade_ID = long.Parse(item1.Item1);
            Dmo.HogGrade_Name = item1.Item2;
            // numberBox holds keypad digits, but its text is still parsed here and throws if it is
            // not a valid int.
            Dmo.Number = int.Parse(numberBox.Text);
            // Every slot with a non-zero count becomes a sanction detail. Null and 0 are both
            // skipped through ?? 0, and Index is numbered in the same way as the house details.
            foreach (DataGridViewRow row in sanctionGrid.Rows)
            {
                var item = row.DataBoundItem as SanctionSplit3Part;
                if ((item.Number1 ?? 0) != 0)
                {
                    var detail = new WeightBill_SanctionDetail();
                    Dmo.SanctionDetails.Add(detail);
                    detail.WeightBill_ID = Dmo.ID;
                    detail.Index = Dmo.SanctionDetails.Max(x => x.Index) + 1;
                    detail.Sanction_ID = item.Sanction_ID1;
                    detail.AbnormalItem_ID = item.AbnormalItem_ID1;
                    detail.AbnormalItem_Name = item.AbnormalItem_Name1;
                    detail.Number = item.Number1;
                }
                if ((item.Number2 ?? 0) != 0)
                {
                    var detail = new WeightBill_SanctionDetail();
                    Dmo.SanctionDetails.Add(detail);
                    detail.WeightBill_ID = Dmo.ID;
                    detail.Index = Dmo.SanctionDetails.Max(x => x.Index) + 1;
                    detail.Sanction_ID = item.Sanction_ID2;
                    detail.AbnormalItem_ID = item.AbnormalItem_ID2;
                    detail.AbnormalItem_Name = item.AbnormalItem_Name2;
                    detail.Number = item.Number2;
                }
                if ((item.Number3 ?? 0) != 0)
                {
                    var detail = new WeightBill_SanctionDetail();
                    Dmo.SanctionDetails.Add(detail);
                    detail.WeightBill_ID = Dmo.ID;
                    detail.Index = Dmo.SanctionDetails.Max(x => x.Index) + 1;
                    detail.Sanction_ID = item.Sanction_ID3;
                    detail.AbnormalItem_ID = item.AbnormalItem_ID3;
                    detail.AbnormalItem_Name = item.AbnormalItem_Name3;
                    detail.Number = item.Number3;
                }
            }
        }

        /// <summary>
        /// 重置控件
        /// </summary>
        private void ResetTab1Controls()
        {
            // Clears pen and grade selections, the count and every sanction slot, shows the first
            // sub-tab, and points the keypad back at numberBox.
            foreach (var btn in houseSelectedBtn)
            {
                SetBtnUnCheck(btn);
            }
            houseSelectedBtn.Clear();
            if (currentBtn != null)
            {
                SetBtnUnCheck(currentBtn);
                currentBtn = null;
            }
            numberBox.Text = string.Empty;
            // The bound objects are mutated in place, so the grid shows empty slots after Refresh
            // without rebinding.
            foreach (var item in sanctionList)
            {
                item.Number1 = item.Number2 = item.Number3 = null;
            }
            sanctionGrid.Refresh();
            uTabControl2.SelectedIndex = 0;
            flag = 1;
        }

        /// <summary>
        /// Header clicks (row -1) are ignored. The previously remembered row is painted back to
        /// YellowGreen or the default colour, and the clicked row becomes the remembered one. Reset
        /// must come before Tab1AppToUI, because loading adds to houseSelectedBtn and sets
        /// currentBtn, and a later reset would wipe them.
        /// </summary>
        private void weightBillGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;

            if (lastFirstSelect != null)
            {
                foreach (DataGridViewRow row in weightBillGrid.Rows)
                {
                    if (lastFirstSelect.ID == (long) row.Cells["W_ID"].Value)
                    {
                        row.DefaultCellStyle.BackColor = lastFirstSelect.AlreadyHouse
                            ? Color.YellowGreen
                            : weightBillGrid.RowsDefaultCellStyle.BackColor;
                        break;
                    }
                }
            }

            lastFirstSelect = weightBillGrid.CurrentRow.DataBoundItem as HouseAndSanctionList;

            // A finished bill is highlighted in Yellow when selected, so finished and unfinished
            // selections look different.
            weightBillGrid.CurrentRow.DefaultCellStyle.SelectionBackColor = lastFirstSelect.AlreadyHouse
                ? Color.Yellow
                : weightBillGrid.RowsDefaultCellStyle.SelectionBackColor;
            weightBillGrid.Refresh();
            ResetTab1Controls();
            Tab1AppToUI();
        }

        /// <summary>
        /// 界面数据反显
        /// </summary>
        private void Tab1AppToUI()
        {
            // Loads the saved detail into Dmo so a later commit updates it. The count box is left
            // empty, so the count has to be entered again.
            Dmo =
                HouseAndSanctionRpc.GetHouseAndSanctionDetail(lastFirstSelect.ID);

            numberBox.Text = string.Empty;

            //等级
            if (Dmo.HogGrade_ID != null)
            {
                // Finds the grade button by the Name pattern set in AddHogGradeBtn. An unknown
                // grade leaves nothing selected.
                var b = hogGradeBtn.FirstOrDefault(x => x.Name == "_" + Dmo.HogGrade_ID);
                if (b != null)
                {
                    currentBtn = b;
                    SetBtnChecked(currentBtn);
                }
            }

            foreach (var item in Dmo.HouseDetails) //圈舍
            {
                // Saved pens without a matching button are skipped.
                var b = houseBtn.FirstOrDefault(x => x.Name == "_" + item.LiveColonyHouse_ID);
                if (b == null) continue;
                SetBtnChecked(b);
                houseSelectedBtn.Add(b);
            }

            // Each saved abnormal item is placed in the first sanctionList entry with a matching
            // ID, checking slot 1 across all rows, then slot 2, then slot 3. Items with no match
            // are ignored.
            foreach (var item in Dmo.SanctionDetails) //验质
            {
                var btn = sanctionList.FirstOrDefault(x => x.AbnormalItem_ID1 == item.AbnormalItem_ID);
                if (btn != null)
                {
                    btn.Number1 = item.Number;
                    continue;
                }
                btn = sanctionList.FirstOrDefault(x => x.AbnormalItem_ID2 == item.AbnormalItem_ID);
                if (btn != null)
                {
                    btn.Number2 = item.Number;
                    continue;
                }
                btn = sanctionList.FirstOrDefault(x => x.AbnormalItem_ID3 == item.AbnormalItem_ID);
                if (btn != null)
                {
                    btn.Number3 = item.Number;
                }
            }

            sanctionGrid.DataSource = sanctionList;
            sanctionGrid.Refresh();
        }

        /// <summary>
        /// 设置控件选中
        /// </summary>
        /// <param name="btn"></param>
        private void SetBtnChecked(Button btn)
        {
            btn.BackColor = btnSelectBackColor;
            btn.ForeColor = btnSelectForeColor;
        }

        /// <summary>
        /// 设置控件未选中
        /// </summary>
        /// <param name="btn"></param>
        private void SetBtnUnCheck(Button btn)
        {
            btn.BackColor = btnUnSelectBackColor;
            btn.ForeColor = btnUnSelectForeColor;
        }

        /// <summary>
        /// 初始化滚动条
        /// </summary>
        private void InitScrollBar()
        {
            // Maximum = (rows − visible + 30) × row height, with LargeChange at 30 rows. A
            // scrollbar only reaches Maximum − LargeChange + 1, so the extra 30 rows cancel out.
            // Example: 50 rows, 10 visible, height 40 gives Maximum 2800 and LargeChange 1200, so
            // the top value is 1601, which is row 40 and shows rows 40–49.
            vScrollBar1.Maximum = (weightBillGrid.RowCount - weightBillGrid.DisplayedRowCount(false) + 30)*
                                  weightBillGrid.RowTemplate.Height;
            vScrollBar1.Minimum = 0;
            vScrollBar1.SmallChange = weightBillGrid.RowTemplate.Height;
            vScrollBar1.LargeChange = weightBillGrid.RowTemplate.Height*30;
            // Integer division turns the pixel value into a row index. The index is saved in
            // firstRoll so the next rebind returns to the same place.
            vScrollBar1.Scroll += (sender, e) =>
            {
                firstRoll = e.NewValue/weightBillGrid.RowTemplate.Height;
                weightBillGrid.FirstDisplayedScrollingRowIndex = firstRoll;
            };
        }

        #region Tab2

        /// <summary>
        /// Both tab 2 date pickers start at today. tab2DateSelect drives the unscheduled list, and
        /// butcherDateInput drives the order list and, in tab 3, the urgent list.
        /// </summary>
        private void Tab2Init()
        {
            tab2DateSelect.Date = DateTime.Today;
            butcherDateInput.Date = DateTime.Today;
            orderGrid.AutoGenerateColumns = false;
            preOrderGrid.AutoGenerateColumns = false;

            orderGrid.DataSource = null;
            preOrderGrid.DataSource = null;
            AddKeyPadForTab2();
        }

        /// <summary>
        /// Every key sends its own text to InputPlanNumber. The "_2" name prefix keeps these
        /// buttons distinct from the tab 1 keys.
        /// </summary>
        private void AddKeyPadForTab2()
        {
            for (var i = 1; i < 10; i++)
            {
                var btn = new Button
                {
                    Name = "_2" + i,
                    Text = i.ToString(),
                    Size = new Size(80, 60),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Margin = new Padding {All = 10},
                    Font = new Font("宋体", 15F)
                };
                btn.Click += (sender, e) => { InputPlanNumber(btn.Text); };
                tab2KeyPanel.Controls.Add(btn);
            }

            var zero = new Button
            {
                Name = "_20",
                Text = "0",
                Size = new Size(80, 60),
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding {All = 10},
                Font = new Font("宋体", 15F)
            };
            zero.Click += (sender, e) => { InputPlanNumber(zero.Text); };
            tab2KeyPanel.Controls.Add(zero);

            var back = new Button
            {
                Name = "_2back",
                Text = "←",
                Size = new Size(80, 60),
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding {All = 10},
                Font = new Font("宋体", 15F)
            };
            back.Click += (sender, e) => { InputPlanNumber(back.Text); };
            tab2KeyPanel.Controls.Add(back);

            var clear = new Button
            {
                Name = "_2clear",
                Text = "清空",
                Size = new Size(80, 60),
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding {All = 10},
                Font = new Font("宋体", 15F)
            };
            clear.Click += (sender, e) => { InputPlanNumber(clear.Text); };
            tab2KeyPanel.Controls.Add(clear);
        }

        /// <summary>
        /// Edits only the local PlanNumber of the selected order row; nothing is saved until its
        /// confirm button is clicked. A null result is stored as 0. Example: 25 with "←" becomes 2,
        /// and "←" again becomes 0.
        /// </summary>
        private void InputPlanNumber(string input)
        {
            if (lastOrderDetail == null)
            {
                throw new Exception("请选择一条排宰明细");
            }
            lastOrderDetail.PlanNumber = GetAfterNumber(lastOrderDetail.PlanNumber, input) ?? 0;
            orderGrid.Refresh();
        }

        /// <summary>
        /// Toggles the loop that refreshes orderGrid for butcherDateInput's date.
        /// </summary>
        private void butcherSearch_Click(object sender, EventArgs e)
        {
            if (orderSyncTask == null || !orderSyncTask.IsAlive)
            {
                orderSyncTask = new Thread(OrderSearchTask);
                orderSyncTask.Start();
                butcherSearch.BackColor = Color.FromArgb(15, 215, 107);
                butcherSearch.ForeColor = Color.White;
            }
            else
            {
                orderSyncTask.Abort();
                butcherSearch.BackColor = SystemColors.Control;
                butcherSearch.ForeColor = SystemColors.ControlText;
            }
        }

        /// <summary>
        /// Toggles the loop that refreshes preOrderGrid for tab2DateSelect's date and the selected
        /// radio filter.
        /// </summary>
        private void tab2SyncBtn_Click(object sender, EventArgs e)
        {
            if (bt2SyncTask == null || !bt2SyncTask.IsAlive)
            {
                bt2SyncTask = new Thread(Tb2SyncTask);
                bt2SyncTask.Start();
                tab2SyncBtn.BackColor = Color.FromArgb(15, 215, 107);
                tab2SyncBtn.ForeColor = Color.White;
            }
            else
            {
                bt2SyncTask.Abort();
                tab2SyncBtn.BackColor = SystemColors.Control;
                tab2SyncBtn.ForeColor = SystemColors.ControlText;
            }
        }

        /// <summary>
        /// Same pattern as SyncTask: bind on the UI thread, then sleep 5 seconds, until aborted.
        /// </summary>
        private void Tb2SyncTask()
        {
            while (true)
            {
                Invoke(new InvokeHandler(() =>
                {
                    BindPreOrderGrid();
                }));

                Thread.Sleep(5000);
            }
        }

        private void OrderSearchTask()
        {
            while (true)
            {
                Invoke(new InvokeHandler(() =>
                {
                    BindOrderGrid();
                }));

                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// 绑定未排明细
        /// </summary>
        private void BindPreOrderGrid()
        {
            // GetSelectType passes true, false or null as the visibility filter. Rows are shown by
            // weigh time. Hidden rows are painted YellowGreen, and each row's second button reads
            // "隐藏" when the row is shown and "显示" when it is hidden.
            needOrderList = OrderDetailRpc.GetNeedOrderWeightBill(tab2DateSelect.Date.Value, GetSelectType());
            preOrderGrid.DataSource = needOrderList.OrderBy(x => x.WeighTime).ToList();

            foreach (DataGridViewRow row in preOrderGrid.Rows)
            {
                var item = (bool) row.Cells["P_Show"].Value;
                if (!item)
                {
                    row.DefaultCellStyle.BackColor = Color.YellowGreen;
                }
                ((DataGridViewButtonCell) row.Cells["P_Hidden"]).Value = item ? "隐藏" : "显示";

                // The remembered row, matched by WeightBill_ID, is swapped for the fresh object.
                // It is painted the selection colour, or Yellow when it is hidden.
                if (lastPreOrder == null) continue;
                if (lastPreOrder.WeightBill_ID == (long) row.Cells["P_WeightBill_ID"].Value)
                {
                    lastPreOrder = row.DataBoundItem as NeedOrderEntity;

                    if (lastPreOrder.Show)
                    {
                        row.DefaultCellStyle.BackColor = preOrderGrid.RowsDefaultCellStyle.SelectionBackColor;
                    }
                    else
                    {
                        row.DefaultCellStyle.BackColor = Color.Yellow;
                    }
                }
            }
            InitScrollBar3();
            preOrderGrid.ClearSelection();
            // As in BindWeightBillGrid, a saved scroll row that no longer exists resets r2Roll to
            // -1.
            try
            {
                if (r2Roll != -1)
                {
                    preOrderGrid.FirstDisplayedScrollingRowIndex = r2Roll;
                }
            }
            catch
            {
                r2Roll = -1;
            }
            preOrderGrid.Refresh();
        }

        /// <summary>
        /// 绑定已排明细
        /// </summary>
        private void BindOrderGrid()
        {
            // Fetches the order for butcherDateInput's date.
            orderList = OrderDetailRpc.GetOrderDetail(butcherDateInput.Date.Value);
            // An unsaved keypad edit survives the refresh by copying PlanNumber onto the fresh
            // item with the same ID.
            if (lastOrderDetail != null)
            {
                var item = orderList.FirstOrDefault(x => x.ID == lastOrderDetail.ID);
                if (item != null)
                {
                    item.PlanNumber = lastOrderDetail.PlanNumber;
                }
            }
            // Highest Order first.
            orderGrid.DataSource = orderList.OrderByDescending(x => x.Order).ToList();

            // When nothing is remembered, the grid's current row after rebinding is adopted as the
            // selection.
            if ((lastOrderDetail == null) && (orderGrid.CurrentRow != null))
            {
                lastOrderDetail = orderGrid.CurrentRow.DataBoundItem as OrderDetail;
            }

            // Urgent rows get one colour, and SecondarySplit rows get another, which wins when
            // both flags are set. The remembered row ends up painted with the grid's selection
            // colour.
            foreach (DataGridViewRow row in orderGrid.Rows)
            {
                if ((bool) row.Cells["O_IsHurryButcher"].Value)
                {
                    row.DefaultCellStyle.BackColor = ColorTranslator.FromHtml("#CC9999");
                }
                if ((bool) row.Cells["O_SecondarySplit"].Value)
                {
                    row.DefaultCellStyle.BackColor = ColorTranslator.FromHtml("#6699CC");
                }

                if (lastOrderDetail == null) continue;
                if (lastOrderDetail.ID == (long) row.Cells["O_ID"].Value)
                {
                    lastOrderDetail = row.DataBoundItem as OrderDetail;

                    Color sc = orderGrid.RowsDefaultCellStyle.SelectionBackColor;
                    if (lastOrderDetail.IsHurryButcher)
                    {
                        row.DefaultCellStyle.BackColor = ColorTranslator.FromHtml("#FF9900");
                    }
                    if (lastOrderDetail.SecondarySplit)
                    {
                        row.DefaultCellStyle.BackColor = ColorTranslator.FromHtml("#006699");
                    }
                    row.DefaultCellStyle.BackColor = sc;
                }
            }
            InitScrollBar2();
            orderGrid.ClearSelection();
            try
            {
                if (r1Roll != -1)
                {
                    orderGrid.FirstDisplayedScrollingRowIndex = r1Roll;
                }
            }
            catch
            {
                r1Roll = -1;
            }
            orderGrid.Refresh();
        }

        /// <summary>
        /// Only the last two columns act. Their positions, ColumnCount−2 (order button) and
        /// ColumnCount−1 (show/hide button), must stay last. The new Order is the selected detail's
        /// current order + 1 when that detail is on the chosen butcher date, otherwise the date's
        /// maximum + 1. Example: selected at 5 gives 6; nothing selected with a maximum of 12 gives
        /// 13. Both paths end by rebinding the unscheduled list.
        /// </summary>
        private void preOrderGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1) return;
            if (e.ColumnIndex < preOrderGrid.ColumnCount - 2) return;
            if (e.ColumnIndex == preOrderGrid.ColumnCount - 2)
            {
                var order = 0;
                if (lastOrderDetail != null)
                {
                    // A selected detail from another date is dropped, so the new row is numbered
                    // within the chosen date.
                    if (lastOrderDetail.Date != butcherDateInput.Date)
                    {
                        lastOrderDetail = null;
                    }
                }
                if (lastOrderDetail != null)
                {
                    order = OrderDetailRpc.GetCurrentOrder(lastOrderDetail.ID);
                }
                else
                {
                    order = OrderDetailRpc.GetMaxOrder(butcherDateInput.Date.Value);
                }
                order++;
                // The new row copies the remembered pre-order's pens, bill IDs and remaining head
                // count. It becomes the selected order row before the grid is rebound.
                // lastPreOrder is set by preOrderGrid_CellClick on the same button column.
                var item = new OrderDetail();
                item.Order = order;
                item.LiveColonyHouse_Name = lastPreOrder.HouseNames;
                item.PlanNumber = lastPreOrder.LastNumber;
                item.WeightBill_ID = lastPreOrder.WeightBill_ID;
                item.B3WeighBill_ID = lastPreOrder.B3ID;

                item.Date = butcherDateInput.Date.Value;
                OrderDetailRpc.Insert(item);
                lastOrderDetail = item;
                BindOrderGrid();
            }
            else //隐藏/显示
            {
                // Flips the Show flag of the current row on the server. The following rebind then
                // applies the radio filter.
                OrderDetailRpc.ChangeShowType(
                    (long) preOrderGrid.CurrentRow.Cells["P_WeightBill_ID"].Value,
                    !(bool) preOrderGrid.CurrentRow.Cells["P_Show"].Value);
            }
            BindPreOrderGrid();
        }

        /// <summary>
        /// Only a click in the order-button column selects a row; any other column clears
        /// lastPreOrder. The old selection is painted back to the default colour, or YellowGreen if
        /// it is hidden.
        /// </summary>
        private void preOrderGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1) return;
            var dmo = preOrderGrid.CurrentRow.DataBoundItem as NeedOrderEntity;
            if (e.ColumnIndex == preOrderGrid.ColumnCount - 2)
            {
                if (lastPreOrder != null)
                {
                    foreach (DataGridViewRow row in preOrderGrid.Rows)
                    {
                        if (lastPreOrder.WeightBill_ID == (long) row.Cells["P_WeightBill_ID"].Value)
                        {
                            row.DefaultCellStyle.BackColor = lastPreOrder.Show
                                ? preOrderGrid.RowsDefaultCellStyle.BackColor
                                : Color.YellowGreen;
                            break;
                        }
                    }
                }
                lastPreOrder = dmo;
                preOrderGrid.CurrentRow.DefaultCellStyle.SelectionBackColor = lastPreOrder.Show
                    ? preOrderGrid.RowsDefaultCellStyle.SelectionBackColor
                    : Color.Yellow;
            }
            else
            {
                lastPreOrder = null;
            }
            preOrderGrid.Refresh();
        }

        /// <summary>
        /// Saves the selected row's edited PlanNumber from its last (confirm) column. The value
        /// must be at least 0 and no more than the server's remaining count for that bill; for
        /// example, with 30 remaining, 35 throws. An unchanged value does nothing, 0 deletes the
        /// row and clears the selection, and any other value updates it. Both grids are then
        /// rebound because the remaining counts change.
        /// </summary>
        private void orderGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1) return;
            if (e.ColumnIndex != orderGrid.ColumnCount - 1) return;
            if (lastOrderDetail.PlanNumber < 0)
            {
                throw new Exception("排宰头数不能小于0");
            }
            var nowNumber = OrderDetailRpc.GetLastNumber(lastOrderDetail.WeightBill_ID, lastOrderDetail.ID);
            if (lastOrderDetail.PlanNumber > nowNumber)
            {
                throw new Exception("排宰总头数多于过磅头数");
            }
            var oldNumber = OrderDetailRpc.GetCurrentOrderPlanNumber(lastOrderDetail.ID);
            if (lastOrderDetail.PlanNumber == oldNumber)
            {
                return;
            }
            if (lastOrderDetail.PlanNumber == 0)
            {
                OrderDetailRpc.Delete(lastOrderDetail.ID);
                lastOrderDetail = null;
            }
            else
            {
                OrderDetailRpc.UpdateNumber(lastOrderDetail.ID,
                    lastOrderDetail.PlanNumber);
            }
            BindPreOrderGrid();
            BindOrderGrid();
        }

        /// <summary>
        /// Any column selects the row. The previous row is painted back to its flag colour, where
        /// SecondarySplit overrides urgent. The new row's selection colour uses the darker variant
        /// of the same flags.
        /// </summary>
        private void orderGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1) return;
            var dmo = orderGrid.CurrentRow.DataBoundItem as OrderDetail;

            if (lastOrderDetail != null)
            {
                foreach (DataGridViewRow row in orderGrid.Rows)
                {
                    if (lastOrderDetail.ID == (long) row.Cells["O_ID"].Value)
                    {
                        var sc = orderGrid.RowsDefaultCellStyle.BackColor;
                        if (lastOrderDetail.IsHurryButcher)
                        {
                            sc = ColorTranslator.FromHtml("#CC9999");
                        }
                        if (lastOrderDetail.SecondarySplit)
                        {
                            sc = ColorTranslator.FromHtml("#6699CC");
                        }
                        row.DefaultCellStyle.BackColor = sc;
                        break;
                    }
                }
            }
            lastOrderDetail = dmo;

            Color sc1 = orderGrid.RowsDefaultCellStyle.SelectionBackColor;
            if (lastOrderDetail.IsHurryButcher)
            {
                sc1 = ColorTranslator.FromHtml("#FF9900");
            }
            if (lastOrderDetail.SecondarySplit)
            {
                sc1 = ColorTranslator.FromHtml("#006699");
            }
            orderGrid.CurrentRow.DefaultCellStyle.SelectionBackColor = sc1;
            orderGrid.Refresh();
        }

        /// <summary>
        /// showAvailable gives true, showHidden gives false, and showAll (neither checked) gives
        /// null. The result is passed as the filter to GetNeedOrderWeightBill.
        /// </summary>
        private bool? GetSelectType()
        {
            bool? index = null;
            if (showAvailable.Checked)
            {
                index = true;
            }
            else if (showHidden.Checked)
            {
                index = false;
            }
            return index;
        }

        /// <summary>
        /// Shared by all three radios, so any change refetches the unscheduled list with the new
        /// filter.
        /// </summary>
        private void showRadio_CheckedChanged(object sender, EventArgs e)
        {
            BindPreOrderGrid();
        }

        /// <summary>
        /// 初始化滚动条
        /// </summary>
        private void InitScrollBar2()
        {
            // Same range calculation as InitScrollBar. With height 60, 20 rows and 6 visible,
            // Maximum is 2640 and LargeChange 1800, so the top value is 841, which is row 14 and
            // shows rows 14–19.
            vScrollBar2.Maximum = (orderGrid.RowCount - orderGrid.DisplayedRowCount(false) + 30)*
                                  orderGrid.RowTemplate.Height;
            vScrollBar2.Minimum = 0;
            vScrollBar2.SmallChange = orderGrid.RowTemplate.Height;
            vScrollBar2.LargeChange = orderGrid.RowTemplate.Height*30;
            vScrollBar2.Scroll += (sender, e) =>
            {
                r1Roll = e.NewValue/orderGrid.RowTemplate.Height;
                orderGrid.FirstDisplayedScrollingRowIndex = r1Roll;
            };
        }

        /// <summary>
        /// 初始化滚动条
        /// </summary>
        private void InitScrollBar3()
        {
            // Same calculation for preOrderGrid, saving its position in r2Roll.
            vScrollBar3.Maximum = (preOrderGrid.RowCount - preOrderGrid.DisplayedRowCount(false) + 30)*
                                  preOrderGrid.RowTemplate.Height;
            vScrollBar3.Minimum = 0;
            vScrollBar3.SmallChange = preOrderGrid.RowTemplate.Height;
            vScrollBar3.LargeChange = preOrderGrid.RowTemplate.Height*30;
            vScrollBar3.Scroll += (sender, e) =>
            {
                r2Roll = e.NewValue/preOrderGrid.RowTemplate.Height;
                preOrderGrid.FirstDisplayedScrollingRowIndex = r2Roll;
            };
        }
        #endregion

        #region 急宰

        /// <summary>
        /// Tab 3 has no date picker of its own; its list uses butcherDateInput from tab 2.
        /// </summary>
        private void Tab3Init()
        {
            orderGrid3.AutoGenerateColumns = false;
            orderGrid3.DataSource = null;
            AddKeyPadForTab3();
        }

        /// <summary>
        /// Every key sends its own text to InputHurryNumber. The "_3" name prefix keeps these
        /// buttons distinct.
        /// </summary>
        private void AddKeyPadForTab3()
        {
            for (var i = 1; i < 10; i++)
            {
                var btn = new Button
                {
                    Name = "_3" + i,
                    Text = i.ToString(),
                    Size = new Size(80, 60),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Margin = new Padding {All = 10},
                    Font = new Font("宋体", 15F)
                };
                btn.Click += (sender, e) => { InputHurryNumber(btn.Text); };
                tab3KeyPanel.Controls.Add(btn);
            }

            var zero = new Button
            {
                Name = "_30",
                Text = "0",
                Size = new Size(80, 60),
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding {All = 10},
                Font = new Font("宋体", 15F)
            };
            zero.Click += (sender, e) => { InputHurryNumber(zero.Text); };
            tab3KeyPanel.Controls.Add(zero);

            var back = new Button
            {
                Name = "_3back",
                Text = "←",
                Size = new Size(80, 60),
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding {All = 10},
                Font = new Font("宋体", 15F)
            };
            back.Click += (sender, e) => { InputHurryNumber(back.Text); };
            tab3KeyPanel.Controls.Add(back);

            var clear = new Button
            {
                Name = "_3clear",
                Text = "清空",
                Size = new Size(80, 60),
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding {All = 10},
                Font = new Font("宋体", 15F)
            };
            clear.Click += (sender, e) => { InputHurryNumber(clear.Text); };
            tab3KeyPanel.Controls.Add(clear);
        }

        /// <summary>
        /// Edits only the local HurryNumber of the selected row, storing a null result as 0. It is
        /// sent only by the confirm button.
        /// </summary>
        private void InputHurryNumber(string input)
        {
            if (lastHurry == null)
            {
                throw new Exception("请选择一条排宰明细");
            }
            lastHurry.HurryNumber = GetAfterNumber(lastHurry.HurryNumber, input) ?? 0;
            orderGrid3.Refresh();
        }

        /// <summary>
        /// Toggles the tab 3 refresh loop in the same way as the other sync buttons.
        /// </summary>
        private void tab3SearchBtn_Click(object sender, EventArgs e)
        {
            if (bt3SyncTask == null || !bt3SyncTask.IsAlive)
            {
                bt3SyncTask = new Thread(Tb3SyncTask);
                bt3SyncTask.Start();
                tab3SearchBtn.BackColor = Color.FromArgb(15, 215, 107);
                tab3SearchBtn.ForeColor = Color.White;
            }
            else
            {
                bt3SyncTask.Abort();
                tab3SearchBtn.BackColor = SystemColors.Control;
                tab3SearchBtn.ForeColor = SystemColors.ControlText;
            }
        }

        private void Tb3SyncTask()
        {
            while (true)
            {
                Invoke(new InvokeHandler(BindOrderGrid3));

                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Carries the unsaved HurryNumber over to the fresh row with the same WeightBill_ID, then
        /// sorts by B3WeighBill_ID in descending order. Only the remembered row is painted, in the
        /// selection colour.
        /// </summary>
        private void BindOrderGrid3()
        {
            hurryList = OrderDetailRpc.GetSelectHurryList(butcherDateInput.Date.Value);
            if (lastHurry != null)
            {
                var item = hurryList.FirstOrDefault(x => x.WeightBill_ID == lastHurry.WeightBill_ID);
                if (item != null)
                {
                    item.HurryNumber = lastHurry.HurryNumber;
                }
            }
            orderGrid3.DataSource = hurryList.OrderByDescending(x => x.B3WeighBill_ID).ToList();

            foreach (DataGridViewRow row in orderGrid3.Rows)
            {
                if (lastHurry == null) continue;
                if (lastHurry.WeightBill_ID == (long) row.Cells["H_WeightBill_ID"].Value)
                {
                    lastHurry = row.DataBoundItem as SelectHurryList;
                    row.DefaultCellStyle.BackColor = orderGrid3.RowsDefaultCellStyle.SelectionBackColor;
                }
            }
            InitScrollBar4();
            orderGrid3.ClearSelection();
            // A saved scroll row past the end resets r4Roll to -1.
            try
            {
                if (r4Roll != -1)
                {
                    orderGrid3.FirstDisplayedScrollingRowIndex = r4Roll;
                }
            }
            catch
            {
                r4Roll = -1;
            }
            orderGrid3.Refresh();
        }

        /// <summary>
        /// ColumnCount−2 is the confirm button and the last column is the view button. Confirm
        /// ignores 0, rejects more than WeightNumber, and inserts a record, warning when the flag
        /// comes back true. It then reloads HurryNumber from the server and prints the returned
        /// record with TotalNumber set. View opens a dialog for the bill, and on OK subtracts its
        /// Result from the local HurryNumber.
        /// </summary>
        private void orderGrid3_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1) return;
            if (e.ColumnIndex < orderGrid3.ColumnCount - 2) return;
            if (e.ColumnIndex == orderGrid3.ColumnCount - 2)
            {
                if(lastHurry.HurryNumber==0)return;
                if (lastHurry.HurryNumber > lastHurry.WeightNumber)
                {
                    throw new Exception("急宰头数多余排宰头数");
                }
                var isrepaet = false;

                var record = OrderDetailRpc.InsertHurryRecord(lastHurry, out isrepaet);
                record.TotalNumber = lastHurry.WeightNumber;
                if (isrepaet)
                {
                    UMessageBox.Show("排宰顺序出现多条记录，请手动修改","注意");
                }
                // After the insert, the row shows the server's stored count instead of what was
                // typed.
                lastHurry.HurryNumber = OrderDetailRpc.GetHurryRecordNumber(lastHurry.WeightBill_ID);
                orderGrid3.Refresh();
                HurryRecordPrint.Print(record);
                UMessageBox.Show("打印成功");
            }
            else
            {
                var re = new HurryRecordView(lastHurry.WeightBill_ID, lastHurry.WeightNumber);
                if (re.ShowDialog() == DialogResult.OK)
                {
                    lastHurry.HurryNumber -= re.Result;
                    orderGrid3.Refresh();
                }
            }
        }

        /// <summary>
        /// Any column selects the row, and the previous row is painted back to the default colour.
        /// A click on the confirm column skips the Refresh here.
        /// </summary>
        private void orderGrid3_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1) return;
            var dmo = orderGrid3.CurrentRow.DataBoundItem as SelectHurryList;

            if (lastHurry != null)
            {
                foreach (DataGridViewRow row in orderGrid3.Rows)
                {
                    if (lastHurry.WeightBill_ID == (long) row.Cells["H_WeightBill_ID"].Value)
                    {
                        row.DefaultCellStyle.BackColor = orderGrid3.RowsDefaultCellStyle.BackColor;
                        break;
                    }
                }
            }
            lastHurry = dmo;

            if (e.ColumnIndex != orderGrid3.Columns.Count - 2)
            {
                orderGrid3.Refresh();
            }
        }
        /// <summary>
        /// 初始化滚动条
        /// </summary>
        private void InitScrollBar4()
        {
            // Same range calculation as InitScrollBar, for orderGrid3, saving its position in
            // r4Roll.
            vScrollBar4.Maximum = (orderGrid3.RowCount - orderGrid3.DisplayedRowCount(false) + 30)*
                                  orderGrid3.RowTemplate.Height;
            vScrollBar4.Minimum = 0;
            vScrollBar4.SmallChange = orderGrid3.RowTemplate.Height;
            vScrollBar4.LargeChange = orderGrid3.RowTemplate.Height*30;
            vScrollBar4.Scroll += (sender, e) =>
            {
                r4Roll = e.NewValue/orderGrid3.RowTemplate.Height;
                orderGrid3.FirstDisplayedScrollingRowIndex = r4Roll;
            };
        }
        #endregion

        /// <summary>
        /// Parameterless delegate type. Control.Invoke takes a Delegate, so each lambda is wrapped
        /// in this type before being passed to it.
        /// </summary>
        private delegate void InvokeHandler();
    }
}
