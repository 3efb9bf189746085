/*
 * Shows the order details for the date in the picker and lets the operator start, cancel, finish
 * or insert them. Grid and finish count come from OrderDetailRpc, reloaded by BindOrderGrid and
 * BindFinishNumber, either once after each action or every five seconds by a background thread
 * that marshals onto the UI thread. lastOrderDetail links selection, rebinding, the grid buttons
 * and scan insertion. Scanner input arrives as key presses between S and E, collected in code, and
 * is turned into a new urgent-slaughter row.
 */
using BO.BO.Bill;
using BO.Utils;
using BO.Utils.BillRpc;
using QUASALIA.WinFormControl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace OrderConfirm
{
    public partial class OrderConfirmForm : Form, IAfterLogin
    {
        /// <summary>
        /// Last list fetched for the date; InsertDetail refuses to run while it is still null, so a
        /// sync or rebind must have happened first.
        /// </summary>
        List<OrderDetail> orderList;
        Thread syncThread;
        /// <summary>
        /// Row the operator last clicked or inserted; the Start/Cancel and Finish buttons act on
        /// this item, and each rebind matches it by ID to keep the highlight.
        /// </summary>
        OrderDetail lastOrderDetail;
        /// <summary>
        /// Index of the first visible row chosen through vScrollBar1; -1 means there is no position
        /// to restore.
        /// </summary>
        int roll;
        string code;
        /// <summary>
        /// True between an S and an E key press, while scanned characters are collected into code.
        /// </summary>
        bool start;
       
        public string RoleName
        {
            get
            {
                return "窒晕员";
            }
        }

        /// <summary>
        /// Returns this same instance, not a new form.
        /// </summary>
        public Form Generate()
        {
            return this;
        }


        /// <summary>
        /// roll starts at -1 so the first rebind does not try to scroll.
        /// </summary>
        public OrderConfirmForm()
        {
            roll = -1;
            code = string.Empty;
            InitializeComponent();
            uDatePicker1.Date = DateTime.Today;
            orderGrid.AutoGenerateColumns = false;
            orderGrid.DataSource = null;
            // Stops the refresh loop on close so it does not Invoke onto a form that is being
            // disposed.
            FormClosing += (a, b) =>
            {
                if (syncThread != null && syncThread.IsAlive)
                {
                    syncThread.Abort();
                }
            };
        }

        /// <summary>
        /// Toggles the refresh thread; green button colours mean it is running, system colours mean
        /// it was aborted.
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
                syncBtn.BackColor = Color.FromKnownColor(KnownColor.Control);
                syncBtn.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            }
        }

        /// <summary>
        /// Loops until aborted; the work runs through Invoke because it touches controls, then
        /// waits 5000 ms.
        /// </summary>
        private void SyncTask()
        {
            while (true)
            {
                this.Invoke(new InvokeHandler(() =>
                {
                    BindFinishNumber();
                    BindOrderGrid();
                }));
                Thread.Sleep(5000);
            }
        }

        private void BindFinishNumber()
        {
            var finishNumbers = OrderDetailRpc.GetFinishNumbers(uDatePicker1.Date.Value);
            this.finishNumberLabel.Text = finishNumbers.ToString();
            this.finishNumberLabel.Refresh();
        }

        private void BindOrderGrid()
        {
            orderList = OrderDetailRpc.GetOrderDetail(uDatePicker1.Date.Value);
            // The second OrderBy is a stable sort, so rows are grouped by Doing and keep ascending
            // Order inside each group.
            orderGrid.DataSource = orderList.OrderBy(x => x.Order).OrderBy(x => x.Doing).ToList();

            // With nothing remembered yet, the grid's current row becomes the tracked item.
            if (lastOrderDetail == null && orderGrid.CurrentRow != null)
            {
                lastOrderDetail = orderGrid.CurrentRow.DataBoundItem as OrderDetail;
            }
            foreach (DataGridViewRow row in orderGrid.Rows)
            {
                // Cells are unboxed directly, so these hidden columns must never hold null.
                var state = (int)row.Cells["C_OrderState"].Value;
                if ((bool)row.Cells["C_IsHurryButcher"].Value)
                {
                    row.DefaultCellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#CC9999");
                }
                if ((bool)row.Cells["C_SecondarySplit"].Value)
                {
                    // Applied after the urgent colour, so a row with both flags shows the
                    // secondary-split colour.
                    row.DefaultCellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#6699CC");
                }
                (row.Cells["C_OK"] as DataGridViewButtonCell).Value = state == 0 ? "开始" : "取消";

                //上一次选择的行
                if (lastOrderDetail != null && lastOrderDetail.ID == (long)row.Cells["C_ID"].Value)
                {
                    // Swaps in the freshly fetched object so later button clicks see its current
                    // OrderState.
                    lastOrderDetail = row.DataBoundItem as OrderDetail;
                    var color = orderGrid.RowsDefaultCellStyle.SelectionBackColor;
                    if (lastOrderDetail.IsHurryButcher)
                    {
                        row.DefaultCellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#FF9900");
                    }
                    if (lastOrderDetail.SecondarySplit)
                    {
                        row.DefaultCellStyle.BackColor = System.Drawing.ColorTranslator.FromHtml("#006699");
                    }
                    // Runs last, so the tracked row always ends with the grid's selection back
                    // colour.
                    row.DefaultCellStyle.BackColor = color;
                }
            }
            // Recomputed on every rebind because the row count may have changed.
            InitScrollBar1();
            orderGrid.ClearSelection();
            // If the list shrank below roll, the setter throws and the saved position is dropped.
            try
            {
                if (roll != -1)
                {
                    orderGrid.FirstDisplayedScrollingRowIndex = roll;
                }
            }
            catch { roll = -1; }
            orderGrid.Refresh();
        }

        private void existBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Example: 20 rows, 11 displayed, height 60 gives Maximum (20-11+30)*60 = 2340, one row
        /// per small step and 30 rows per large step.
        /// </summary>
        void InitScrollBar1()
        {
            this.vScrollBar1.Maximum = (orderGrid.RowCount - orderGrid.DisplayedRowCount(false) + 30) * orderGrid.RowTemplate.Height;
            this.vScrollBar1.Minimum = 0;
            this.vScrollBar1.SmallChange = orderGrid.RowTemplate.Height;
            this.vScrollBar1.LargeChange = orderGrid.RowTemplate.Height * 30;
            this.vScrollBar1.Scroll += (sender, e) =>
            {
                // Converts pixels to a row index, e.g. NewValue 150 / 60 = row 2; the grid's own
                // scroll bars are turned off, so this bar does the scrolling.
                roll = e.NewValue / orderGrid.RowTemplate.Height;
                orderGrid.FirstDisplayedScrollingRowIndex = roll;
            };
        }

        /// <summary>
        /// Header clicks are ignored. The previous row regains its plain colour (secondary split
        /// over urgent over default), then the clicked row gets a selection colour chosen by the
        /// same flags.
        /// </summary>
        private void orderGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            var currentOrderDetail = orderGrid.CurrentRow.DataBoundItem as OrderDetail;
            if (lastOrderDetail != null)
            {
                foreach (DataGridViewRow row in orderGrid.Rows)
                {
                    if (lastOrderDetail.ID == (long)row.Cells["C_ID"].Value)
                    {
                        var color = orderGrid.RowsDefaultCellStyle.BackColor;
                        if (lastOrderDetail.IsHurryButcher)
                        {
                            color = System.Drawing.ColorTranslator.FromHtml("#CC9999");
                        }
                        if (lastOrderDetail.SecondarySplit)
                        {
                            color = System.Drawing.ColorTranslator.FromHtml("#6699CC");
                        }
                        row.DefaultCellStyle.BackColor = color;
                        break;
                    }
                }
            }
            lastOrderDetail = currentOrderDetail;
            var defaultSelectdColor = orderGrid.RowsDefaultCellStyle.SelectionBackColor;
            if (lastOrderDetail.IsHurryButcher)
            {
                defaultSelectdColor = System.Drawing.ColorTranslator.FromHtml("#FF9900");
            }
            if (lastOrderDetail.SecondarySplit)
            {
                defaultSelectdColor = System.Drawing.ColorTranslator.FromHtml("#006699");
            }
            orderGrid.CurrentRow.DefaultCellStyle.SelectionBackColor = defaultSelectdColor;
            orderGrid.Refresh();
        }

        /// <summary>
        /// Only the last two columns, Start/Cancel and Finish, react. They act on lastOrderDetail,
        /// and items in state 20 (finished) are left alone.
        /// </summary>
        private void orderGrid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            if (e.ColumnIndex < orderGrid.ColumnCount - 2)
            {
                return;
            }
            if (lastOrderDetail.OrderState == 20)
            {
                return;
            }
            if (e.ColumnIndex == orderGrid.ColumnCount - 2)//开始 / 取消
            {
                // State 0 goes to 10; any other state goes back to 0.
                OrderDetailRpc.SetOrderState(lastOrderDetail.ID, lastOrderDetail.OrderState == 0 ? 10 : 0);
            }
            else//完成
            {
                OrderDetailRpc.SetOrderState(lastOrderDetail.ID, 20);
                // Finishing changes the slaughtered count, so it is reloaded before the grid.
                BindFinishNumber();
            }
            BindOrderGrid();
        }

        /// <summary>
        /// KeyPreview lets the form see scanner keys first. Example: S,1,2,3,E leaves "123" in code
        /// when InsertDetail runs; every other key is appended as the char of its KeyValue.
        /// </summary>
        private void OrderConfirmForm_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.S: start = true; code = string.Empty; break;
                case Keys.E:
                    if (!start)
                    {
                        return;
                    }
                    InsertDetail(); start = false; code = string.Empty;
                    break;
                default: if (start) { code += (char)e.KeyValue; };
                    break;
            }
        }

        /// <summary>
        /// Throws if no list is loaded, if code is not a long, or if the hurry record already
        /// points to an order detail.
        /// </summary>
        private void InsertDetail()
        {
            if (orderList == null)
            {
                throw new Exception("请先同步数据");
            }
            long hurryRecordId = 0;
            if (!long.TryParse(code, out hurryRecordId))
            {
                throw new Exception(string.Format("接收扫码输入错误 {0}", code));
            }
            var hurryRecord = OrderDetailRpc.GetHurryRecord(hurryRecordId);
            if (hurryRecord.ToOrderDetail_ID != null)
            {
                throw new Exception("该条码已插入过，不能重复插入");
            }
            int order = 0;
            if (!setTop.Checked)
            {
                // A tracked item from another date can't give a position for this date, so it is
                // forgotten.
                if (lastOrderDetail != null && lastOrderDetail.Date != uDatePicker1.Date)
                {
                    lastOrderDetail = null;
                }

                if (lastOrderDetail != null)
                {
                    // Without Top the new row goes right after the tracked item, or after the
                    // day's highest order, hence the increment.
                    order = OrderDetailRpc.GetCurrentOrder(lastOrderDetail.ID);
                }
                else
                {
                    order = OrderDetailRpc.GetMaxOrder(uDatePicker1.Date.Value);
                }
                order++;
            }
            else
            {
                // Top applies to one insertion only. The new row takes the order of the first row
                // in display order, or 1 if the list is empty.
                setTop.Checked = false;
                var firstOrder = orderList.OrderBy(x => x.Order).OrderBy(x => x.Doing).FirstOrDefault();
                if (firstOrder != null)
                {
                    order = firstOrder.Order;
                }
                else
                {
                    order = 1;
                }

            }
            OrderDetail orderDetail = new OrderDetail();
            orderDetail.Order = order;
            orderDetail.LiveColonyHouse_Name = hurryRecord.LiveColonyHouse_Name;
            orderDetail.PlanNumber = hurryRecord.HurryNumber;
            orderDetail.WeightBill_ID = hurryRecord.WeightBill_ID;
            orderDetail.B3WeighBill_ID = hurryRecord.B3WeighBill_ID;
            orderDetail.Date = uDatePicker1.Date.Value;
            orderDetail.IsHurryButcher = true;
            OrderDetailRpc.InsertByHurryRecord(orderDetail, hurryRecordId);
            // The inserted row becomes the tracked item, so the next scan without Top follows it.
            lastOrderDetail = orderDetail;
            BindOrderGrid();
        }

        /// <summary>
        /// Lets a parameterless lambda be passed to Invoke.
        /// </summary>
        private delegate void InvokeHandler();
    }
}
