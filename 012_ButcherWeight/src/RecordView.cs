/*
 * A dialog that lists the weight records it is given, with only the delete tick editable. The
 * caller reads the marks from the same list after OK.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BO.BO;

namespace ButcherWeight
{
    /// <summary>The scale readings of a weigh-bill line; ticking "删除" marks a reading deleted, OK keeps the marks.</summary>
    public class RecordView : Form
    {
        public RecordView(List<WeightDetail> records)
        {
            Text = "过磅记录";
            Font = new Font("宋体", 12F);
            ClientSize = new Size(560, 420);
            StartPosition = FormStartPosition.CenterParent;
            // The grid is bound to the caller's list, so ticking a box sets that WeightDetail's
            // Delete on the caller's own object.
            var grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, DataSource = records };
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Time", HeaderText = "时间", Width = 200, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Type", HeaderText = "类型", Width = 80, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Weight", HeaderText = "重量", Width = 100, ReadOnly = true });
            grid.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = "Delete", HeaderText = "删除", Width = 60 });
            // Commits a checkbox click at once; otherwise the tick stays a pending edit until the
            // cell loses focus, and the bound object is not yet updated.
            grid.CurrentCellDirtyStateChanged += (sender, e) => grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            // The button's DialogResult closes the dialog with OK without a click handler.
            var ok = new Button { Text = "确定", Dock = DockStyle.Bottom, Height = 50, DialogResult = DialogResult.OK };
            Controls.Add(grid);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
