/*
 * Shows one day's slaughter-order rows from BillRpc.SecondOrderRpc in a grid and records
 * scald-and-dehair head counts typed on an on-screen keypad. The field last holds the operator's
 * active row: BindGrid, the two cell-click handlers and okBtn_Click all read or replace it. While
 * sync is switched on, a background thread re-fetches the list every 5 seconds and rebinds the
 * grid on the UI thread. The field roll keeps the scroll position across rebinds, and a separate
 * scroll bar drives the grid because the grid's own scroll bars are off.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QUASALIA.WinFormControl;
using BO.Utils;
using BillRpc = BO.Utils.BillRpc;
using BO.BO.Bill;

namespace ButcherOrder
{
    public partial class ButcherOrderForm : Form, IAfterLogin
    {
        public string RoleName { get { return "排宰员"; } }

        /// <summary>
        /// Returns this same instance rather than building a new form.
        /// </summary>
        public Form Generate() { return this; }

        private delegate void InvokeHandler();

        /// <summary>
        /// Replaced on each sync round and read only by BindGrid.
        /// </summary>
        private List<BO.BO.Bill.SecondOrder> orderList;
        /// <summary>
        /// Null until the sync button is first pressed; a live thread means polling is on.
        /// </summary>
        private Thread syncWork;
        /// <summary>
        /// Active row; okBtn_Click refuses to record without one, and BindGrid re-points it to the
        /// freshly fetched object with the same Order.
        /// </summary>
        private SecondOrder last;
        /// <summary>
        /// Index of the first displayed grid row chosen through vScrollBar1; -1 means none.
        /// </summary>
        private int roll = -1;
        public ButcherOrderForm()
        {
            InitializeComponent();
            uDatePicker1.Date = DateTime.Today;
            // Columns come from the designer and bind by DataPropertyName, so automatic column
            // generation is turned off.
            secondOrderGridView.AutoGenerateColumns = false;
            secondOrderGridView.DataSource = null;
            AddKeyPad();
            // Stops the polling thread so its loop does not keep calling Invoke after the form
            // closes.
            FormClosing += (param0, param1) =>
                {
                    if (syncWork != null && syncWork.IsAlive)
                    {
                        syncWork.Abort();
                    }
                };
        }

        private void AddKeyPad()
        {
            // Digits 1 to 9 each append their own text to numberInput.
            for (int i = 1; i < 10; i++)
            {
                Button btn = new Button()
                {
                    Name = "_" + i,
                    Text = i.ToString(),
                    Size = new Size { Width = 70, Height = 70 },
                    TextAlign = ContentAlignment.MiddleCenter,
                    Margin = new Padding() { All = 15 },
                    Font = new Font("宋体", 15)
                };
                btn.Click += (sender, e) => { numberInput.Text += btn.Text; };
                keyPanel.Controls.Add(btn);
            }

            Button zroBtn = new Button()
            {
                Name = "_0",
                Text = "0",
                Size = new Size { Width = 70, Height = 70 },
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding() { All = 15 },
                Font = new Font("宋体", 15)
            };
            // A zero is ignored while the input is empty, so the number never gets a leading zero.
            zroBtn.Click += (sender, e) =>
            {
                if (!string.IsNullOrEmpty(numberInput.Text))
                    numberInput.Text += "0";
            };
            keyPanel.Controls.Add(zroBtn);

            Button backBtn = new Button()
            {
                Name = "_back",
                Text = "←",
                Size = new Size { Width = 70, Height = 70 },
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding() { All = 15 },
                Font = new Font("宋体", 15)
            };
            backBtn.Click += (sender, e) =>
            {
                // Removes the last character; the guard avoids Substring with length -1 on empty
                // text.
                if (!string.IsNullOrEmpty(numberInput.Text))
                    numberInput.Text = numberInput.Text.Substring(0, numberInput.Text.Length - 1);
            };
            keyPanel.Controls.Add(backBtn);

            Button clearBtn = new Button()
            {
                Name = "_clear",
                Text = "清空",
                Size = new Size { Width = 70, Height = 70 },
                TextAlign = ContentAlignment.MiddleCenter,
                Margin = new Padding() { All = 15 },
                Font = new Font("宋体", 15)
            };
            clearBtn.Click += (sender, e) =>
            {
                numberInput.Text = null;
            };
            keyPanel.Controls.Add(clearBtn);
        }

        private void existBtn_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void syncBtn_Click(object sender, EventArgs e)
        {
            // Toggles polling: start it and colour the button green, or abort it and restore the
            // system colours.
            if (syncWork == null || !syncWork.IsAlive)
            {
                syncWork = new Thread(Sync);
                syncWork.Start();
                this.syncBtn.BackColor = Color.FromArgb(15, 215, 107);
                this.syncBtn.ForeColor = Color.White;
            }
            else
            {
                syncWork.Abort();
                this.syncBtn.BackColor = Color.FromKnownColor(KnownColor.Control);
                this.syncBtn.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
            }
        }

        private void Sync()
        {
            while (true)
            {
                // Fetch and bind run through Invoke because they read uDatePicker1 and update
                // controls, so each RPC call runs on the UI thread.
                Invoke(new InvokeHandler(() =>
                {
                    orderList = BillRpc.SecondOrderRpc.GetSecondOrderList(uDatePicker1.Date.Value);
                    BindGrid();
                }));
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// 重新绑定控件
        /// </summary>
        private void BindGrid()
        {
            // Sorts by Order, then unfinished (false) before finished (true).
            this.secondOrderGridView.DataSource = (from x in orderList orderby x.Order, x.Finish select x).ToList();

            // With no active row yet, adopts the grid's current row unless it is already finished.
            if (this.last == null && this.secondOrderGridView.CurrentRow != null)
            {
                last = this.secondOrderGridView.CurrentRow.DataBoundItem as SecondOrder;
                if (last.Finish) last = null;
            }

            foreach (DataGridViewRow row in this.secondOrderGridView.Rows)
            {
                // The casts assume Finish holds a bool and Order an int.
                if (((bool)row.Cells["Finish"].Value) == true)
                    row.DefaultCellStyle.BackColor = Color.YellowGreen;
                // Matches by Order because rebinding produced new objects; last is swapped for the
                // bound object so later edits change what the grid shows.
                if (last != null)
                    if (last.Order == ((int)row.Cells["Order"].Value))
                    {
                        last = row.DataBoundItem as SecondOrder;
                        if (last.Finish)
                            row.DefaultCellStyle.BackColor = Color.Yellow;
                        else
                            row.DefaultCellStyle.BackColor = secondOrderGridView.RowsDefaultCellStyle.SelectionBackColor;
                    }
            }
            // Shows the active row's Order only while it is unfinished; otherwise "0".
            if (last != null && !last.Finish)
                orderLabel.Text = last.Order.ToString();
            else
                orderLabel.Text = "0";
            InitScrollBar1();
            this.secondOrderGridView.ClearSelection();
            try
            {
                // If the saved index no longer fits the new row set, setting it fails and roll is
                // reset.
                if (roll != -1)
                    this.secondOrderGridView.FirstDisplayedScrollingRowIndex = roll;
            }
            catch
            {
                roll = -1;
            }
            this.secondOrderGridView.Refresh();
        }


        private void okBtn_Click(object sender, EventArgs e)
        {
            // Empty input does nothing.
            if (string.IsNullOrEmpty(this.numberInput.Text)) return;

            if (last == null) throw new Exception("请先同步数据");
            if (last.Finish)
            {
                DialogResult dRes = MessageBox.Show("当前行已更新\n确定要继续修改吗？", "确认", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                if (dRes != DialogResult.OK) return;
            }
            // The keypad enters only digits, so the text is a plain non-negative number.
            int num = int.Parse(this.numberInput.Text);

            // Example: PlanNumber 20, HotFadeNumber 15: entering 6 gives 21 > 20 and is rejected;
            // entering 5 is accepted.
            if ((last.HotFadeNumber + num) > last.PlanNumber)
                throw new Exception("烫褪头数多余总头数，请确认！");

            SecondOrder_Detail secondOrder_Detail = new SecondOrder_Detail()
            {
                Number = num,
                SecondOrder_ID = last.ID,
                Time = DateTime.Now,
            };
            // The count is added to the row before Insert sends both the detail and the updated
            // row, and Refresh then shows it without a refetch.
            last.HotFadeNumber += secondOrder_Detail.Number;
            BO.Utils.BillRpc.SecondOrderRpc.Insert(secondOrder_Detail, last);
            this.secondOrderGridView.Refresh();
            this.numberInput.Text = string.Empty;
        }

        private void secondOrderGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks have row index -1.
            if (e.RowIndex == -1) return;

            SecondOrder model = this.secondOrderGridView.CurrentRow.DataBoundItem as SecondOrder;
            // Only the last two columns are buttons: ColumnCount-2 is updateBtn and ColumnCount-1
            // is viewBtn (indices 7 and 8 of the nine columns).
            if (e.ColumnIndex < this.secondOrderGridView.ColumnCount - 2) return;

            if (e.ColumnIndex == this.secondOrderGridView.ColumnCount - 2)
            {
                if (model.Finish) return;
                // Marked finished locally before SetFinish, then rebound so the row is recoloured.
                model.Finish = true;
                BillRpc.SecondOrderRpc.SetFinish(model.ID, model.OrderDetail_ID, model);
                BindGrid();
            }
            else
            {
                ViewDetail view = new ViewDetail(model);
                DialogResult dRes = view.ShowDialog();
                // Only on OK is the dialog's count copied back into the bound row.
                if (dRes == DialogResult.OK)
                {
                    model.HotFadeNumber = view.HotFadeNumber;
                    this.secondOrderGridView.Refresh();
                }
            }
        }

        private void InitScrollBar1()
        {
            // The +30 rows balance LargeChange, because a scroll bar's highest reachable value is
            // Maximum - LargeChange + 1. Example: 20 rows, 9 shown, height 60: Maximum
            // (20-9+30)*60 = 2460, LargeChange 1800, top value 661, and 661/60 = 11 = 20-9, the
            // last full page.
            this.vScrollBar1.Maximum = (this.secondOrderGridView.RowCount - this.secondOrderGridView.DisplayedRowCount(false) + 30) * this.secondOrderGridView.RowTemplate.Height;
            this.vScrollBar1.Minimum = 0;
            this.vScrollBar1.SmallChange = this.secondOrderGridView.RowTemplate.Height;	//改变垂直位置的时候执行的动作
            this.vScrollBar1.LargeChange = this.secondOrderGridView.RowTemplate.Height * 30;   //在滚动空白距离的时候执行的动作
            this.vScrollBar1.Scroll += new ScrollEventHandler((sender, e) =>
            {
                // Converts pixels to a row index, e.g. 300/60 = row 5.
                roll = e.NewValue / this.secondOrderGridView.RowTemplate.Height;
                this.secondOrderGridView.FirstDisplayedScrollingRowIndex = roll;
            });
        }

        private void secondOrderGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1) return;

            SecondOrder model = this.secondOrderGridView.CurrentRow.DataBoundItem as SecondOrder;
            // Any click outside the finish column makes the clicked row active, after the previous
            // active row's colour is reset.
            if (e.ColumnIndex != this.secondOrderGridView.Columns.Count - 2)
            {
                if (last != null)
                    foreach (DataGridViewRow row in this.secondOrderGridView.Rows)
                        if (last.Order == ((int)row.Cells["Order"].Value))
                        {
                            row.DefaultCellStyle.BackColor = last.Finish ? Color.YellowGreen : this.secondOrderGridView.RowsDefaultCellStyle.BackColor;
                            break;
                        }
                last = model;
                this.secondOrderGridView.CurrentRow.DefaultCellStyle.SelectionBackColor = last.Finish ? Color.Yellow : this.secondOrderGridView.RowsDefaultCellStyle.SelectionBackColor;
            }
            else
            {
                // Clicking the finish column clears the active row, so okBtn_Click needs a new
                // selection first.
                this.secondOrderGridView.CurrentRow.DefaultCellStyle.SelectionBackColor = last != null && last.Finish ? Color.YellowGreen : this.secondOrderGridView.RowsDefaultCellStyle.BackColor;
                last = null;
            }
            this.secondOrderGridView.Refresh();
        }
    }
}
