/*
 * Dialog listing the records for one order, fetched by RPC and sorted by ID. The last two grid
 * columns act as delete and print buttons. A delete calls the RPC, removes the row, adds its
 * HurryNumber to Result and marks the form as changed, so closing returns DialogResult.OK. A print
 * copies the constructor's total into the record and sends it to HurryRecordPrint.
 */
using BO;
using BO.BO.Bill;
using BO.Utils.BillRpc;
using QUASALIA.WinFormControl;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace QualityAndOrder
{
    /// <summary>
    /// 急宰单记录
    /// </summary>
    public partial class HurryRecordView : Form
    {
        bool changed = false;
        List<HurryRecord> mRecords;
        int mTotalNumber;
        /// <summary>
        /// Sum of HurryNumber over the records deleted while this dialog is open.
        /// </summary>
        int _result = 0;

        public int Result
        {
            get { return _result; }
        }

        public HurryRecordView(long fromOrderID, int totalNumbet)
        {
            InitializeComponent();
            recordGridView.AutoGenerateColumns = false;
            mRecords = OrderDetailRpc.GetHurryRecordList(fromOrderID).OrderBy(x => x.ID).ToList();
            mTotalNumber = totalNumbet;
            // Setting the source to null first makes the grid rebind even when the same list is
            // assigned again.
            this.recordGridView.DataSource = null;
            this.recordGridView.DataSource = mRecords;
            this.recordGridView.Refresh();
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            if (changed)
            {
                this.DialogResult = DialogResult.OK;
            }
            this.Close();
        }

        private void recordGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                return;
            }
            // Ignores the header row (-1) and every column except the last two button columns.
            if (e.ColumnIndex < this.recordGridView.ColumnCount - 2)
            {
                return;
            }
            HurryRecord entity = recordGridView.CurrentRow.DataBoundItem as HurryRecord;
            if (e.ColumnIndex == this.recordGridView.ColumnCount - 2)
            {
                bool tooMany = OrderDetailRpc.DeleteHurryRecord(entity.ID);
                // A true result only raises a warning; the record is still removed locally and
                // counted.
                if (tooMany)
                {
                    UMessageBox.Show("排宰顺序出现多条记录，请手动修改", "注意");
                }
                _result += entity.HurryNumber;
                mRecords.Remove(entity);
                if (!changed)
                {
                    changed = true;
                }
                this.recordGridView.DataSource = null;
                // When the list is empty, the grid is left unbound.
                if (mRecords.Any())
                {
                    this.recordGridView.DataSource = mRecords;
                }
                this.recordGridView.Refresh();
                return;
            }

            // TotalNumber is not shown in the grid, so it is filled from the constructor argument
            // before printing.
            entity.TotalNumber = mTotalNumber;
            HurryRecordPrint.Print(entity);
            UMessageBox.Show("打印成功");
        }
    }
}
