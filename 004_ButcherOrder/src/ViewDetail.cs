/*
 * Lists one SecondOrder's scald rows, which it fetches through SecondOrderRpc when it is built and
 * fetches again after each delete. HotFadeNumber starts at the order's total and drops by each
 * deleted row's Number. The FormClosing handler compares that figure with the order's own value to
 * pick the dialog result.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BO.BO.Bill;
using BO.Utils.BillRpc;
using QUASALIA.WinFormControl;

namespace ButcherOrder
{
    /// <summary>
    /// The scalded-head counts entered for a lot; "删除" takes one back on the server, and the view stays
    /// open for the next. On close the dialog is OK when something was deleted, and HotFadeNumber is
    /// the lot's new total.
    /// </summary>
    public class ViewDetail : Form
    {
        private readonly SecondOrder _order;
        /// <summary>
        /// Read-only grid with fixed columns bound by DataPropertyName. The third and last column
        /// is the delete button, and Grid_CellContentClick finds it by that position.
        /// </summary>
        private readonly UDataGridView _grid = new UDataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, ReadOnly = true, RowTemplate = { Height = 50 } };

        public int HotFadeNumber { get; private set; }

        public ViewDetail(SecondOrder order)
        {
            _order = order;
            HotFadeNumber = order.HotFadeNumber;
            Text = "烫褪明细 顺序号 " + order.Order;
            Font = new Font("宋体", 15F);
            ClientSize = new Size(600, 500);
            StartPosition = FormStartPosition.CenterParent;
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Number", HeaderText = "头数", Width = 120 });
            _grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Time", HeaderText = "时间", Width = 280 });
            _grid.Columns.Add(new DataGridViewButtonColumn { Text = "删除", UseColumnTextForButtonValue = true, Width = 120 });
            _grid.CellContentClick += Grid_CellContentClick;
            var close = new Button { Text = "关闭", Dock = DockStyle.Bottom, Height = 60 };
            close.Click += (sender, e) => Close();
            // For example, an order of 30 with a 5-head row deleted gives 25, which differs from
            // 30, so the caller gets OK. With no delete the result stays as it was.
            FormClosing += (sender, e) => { if (HotFadeNumber != order.HotFadeNumber) DialogResult = DialogResult.OK; };
            Controls.Add(_grid);
            Controls.Add(close);
            // An order with ID 0 has no rows to fetch, so its grid stays empty.
            if (order.ID != 0)
                _grid.DataSource = SecondOrderRpc.GetSecondOrderDetails(order.ID).OrderBy(x => x.Time).ToList();
        }

        private void Grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Skips header clicks (row -1) and clicks in any column other than the last, the
            // delete button.
            if (e.RowIndex < 0 || e.ColumnIndex != _grid.ColumnCount - 1) return;
            var detail = (SecondOrder_Detail)_grid.Rows[e.RowIndex].DataBoundItem;
            if (MessageBox.Show("确定删除 " + detail.Number + " 头？", "确认", MessageBoxButtons.OKCancel) != DialogResult.OK) return;
            SecondOrderRpc.DeleteDetail(detail.ID, _order.ID, detail.Number);
            // The total is kept in step locally rather than read back from the server.
            HotFadeNumber -= detail.Number;
            // Fetches the rows again so the grid shows only what remains, sorted by time.
            _grid.DataSource = SecondOrderRpc.GetSecondOrderDetails(_order.ID).OrderBy(x => x.Time).ToList();
        }
    }
}
