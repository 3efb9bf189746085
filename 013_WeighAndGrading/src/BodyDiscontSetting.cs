/*
 * A dialog that edits the deduction of each carcass item stored in Disconts.xml under the data
 * folder. Clicking a deduction cell opens a number pad, and its result is written back to the
 * bound item. Saving rewrites the whole list and stamps DiscontsChanged.txt with the save time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BO.BO.BaseInfo;
using BO.Utils;

namespace WeighAndGrading
{
    /// <summary>
    /// Edits the carcass deductions cached in G_A_W_Data/Disconts.xml; saving writes the file and the
    /// marker DiscontsChanged.txt, so the sync task sends the deductions to the server.
    /// </summary>
    public class BodyDiscontSetting : Form
    {
        private static readonly string DiscontPath = Path.Combine(GradeFrom.DATA_PATH, "Disconts.xml");
        private readonly List<BodyDiscontItem> _items;

        public BodyDiscontSetting()
        {
            Text = "扣重设置";
            Font = new Font("宋体", 15F);
            ClientSize = new Size(460, 500);
            StartPosition = FormStartPosition.CenterParent;
            // Without the file the list starts empty, so the grid shows no rows and nothing can be
            // edited.
            _items = File.Exists(DiscontPath) ? XmlUtil.DeserializeFromFile<List<BodyDiscontItem>>(DiscontPath) : new List<BodyDiscontItem>();
            // Both columns are read-only, so a value can change only through the number pad.
            var grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, RowTemplate = { Height = 45 }, DataSource = _items };
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = "名称", Width = 220, ReadOnly = true });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Discont", HeaderText = "扣重", Width = 160, ReadOnly = true });
            grid.CellClick += (sender, e) =>
            {
                // Ignores header clicks and clicks in any column but the deduction.
                if (e.RowIndex < 0 || e.ColumnIndex != 1) return;
                using (var pad = new QUASALIA.WinFormControl.NumberPad { Result = Convert.ToString(_items[e.RowIndex].Discont) })
                {
                    if (pad.ShowDialog() == true)
                    {
                        // An empty pad result sets the deduction to null; any other result is
                        // parsed as a decimal. Refresh is needed because the item changed outside
                        // the grid's own editing.
                        _items[e.RowIndex].Discont = string.IsNullOrEmpty(pad.Result) ? (decimal?)null : decimal.Parse(pad.Result);
                        grid.Refresh();
                    }
                }
            };
            var save = new Button { Text = "保存", Dock = DockStyle.Bottom, Height = 60 };
            save.Click += (sender, e) =>
            {
                // Ends any pending edit before the list is written.
                grid.EndEdit();
                XmlUtil.SerializerObjToFile(_items, DiscontPath);
                // The marker holds the save time in the sortable yyyy-MM-ddTHH:mm:ss form.
                File.WriteAllText(Path.Combine(GradeFrom.DATA_PATH, "DiscontsChanged.txt"), DateTime.Now.ToString("s"));
                DialogResult = DialogResult.OK;
            };
            Controls.Add(grid);
            Controls.Add(save);
        }
    }
}
