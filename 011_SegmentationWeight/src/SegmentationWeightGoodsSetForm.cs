/*
 * Lets an operator choose which goods this station works with and keeps those choices in a local
 * XML file. On load it makes sure the file exists, reads it, and then merges the server's goods
 * list into it by Goods_ID. InitControl adds one button for each distinct Name value. Clicking one
 * of those buttons fills the lower panel with that group's goods, and clicking a goods button
 * toggles its IsSelected flag and its colour together. btnSave_Click writes the whole merged list
 * back, chosen or not, and closes the form with DialogResult OK.
 */
using BO;
using BO.BO.Dtos;
using BO.Utils;
using BillRpc = BO.Utils.BillRpc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SegmentationWeight
{
    /// <summary>
    /// Adds a choice flag to the server DTO. GoodsBtn_Click sets the flag, and CreateGoodsButton
    /// reads it to colour the goods button.
    /// </summary>
    public class SegmentationWeightGoodSet : ClientGoodsSetDto
    {
        public bool IsSelected { get; set; }
    }

    public class SegmentationWeightGoodsSetForm : Form
    {
        /// <summary>
        /// A relative path, so the file is resolved against the process's current directory.
        /// Loading, creating and saving all use this one name.
        /// </summary>
        public static readonly string SegmentationWeightGoodsSetFileName = "SegmentationWeightGoodSet.xml";

        /// <summary>
        /// Merged list of every goods entry known locally or from the server. Each goods button
        /// holds a reference to one entry in its Tag, so a toggle edits this list directly before
        /// it is saved.
        /// </summary>
        private List<SegmentationWeightGoodSet> mLocaList;
        private List<SegmentationWeightGoodSet> mWillDeleteList;

        private System.ComponentModel.IContainer components = null;
        private SplitContainer splitContainer1;
        private FlowLayoutPanel flpClass;
        private FlowLayoutPanel flpGoods;
        private Button btnSave;

        public SegmentationWeightGoodsSetForm()
        {
            InitializeComponent();
        }

        private void SegmentationWeightGoodsSetForm_Load(object sender, EventArgs e)
        {
            // The saved list is loaded first so that IsSelected picks survive while names and
            // codes are refreshed from the server; a new station gets an empty one.
            CheckAddCreateConfig();
            // Must run after CheckAddCreateConfig, which ensures the file exists before this first
            // read.
            mLocaList = XmlUtil.DeserializeFromFile<List<SegmentationWeightGoodSet>>(SegmentationWeightGoodsSetFileName);

            var roots = BillRpc.ClientGoodsSetRpc.GetList();

            foreach (var item in roots)
            {
                SegmentationWeightGoodSet set = new SegmentationWeightGoodSet();
                set.Name = item.Name;
                set.Goods_ID = item.Goods_ID;
                set.Goods_Name = item.Goods_Name;
                set.Goods_Code = item.Goods_Code;
                set.Goods_Spec = item.Goods_Spec;
                // Entries match on Goods_ID only, and the first hit wins. Example: a saved entry
                // with Goods_ID 7 and IsSelected true whose Name changed on the server keeps its
                // choice and moves under the new group button.
                var find = mLocaList.FirstOrDefault(x => x.Goods_ID == set.Goods_ID);
                if (find != null)
                {
                    find.Name = set.Name;
                    find.Goods_Name = set.Goods_Name;
                    find.Goods_Code = set.Goods_Code;
                    find.Goods_Spec = set.Goods_Spec;
                }
                else
                {
                    // Goods that are new from the server start unchosen. Saved entries the server
                    // no longer returns are not removed here, so they still get buttons and are
                    // saved again.
                    mLocaList.Add(set);
                }
            }

            InitControl();
        }

        private void InitControl()
        {
            flpClass.Controls.Clear();

            // GroupBy keeps the order in which each Name first appears, producing one button per
            // distinct Name.
            foreach (var classes in mLocaList.GroupBy(x => x.Name))
            {
                var classBtn = CreateClassButton(classes.Key);
                flpClass.Controls.Add(classBtn);
            }
        }

        private Button CreateClassButton(string text)
        {
            Button btn = new Button { Text = text };
            btn.Click += new EventHandler(classButton_Click);
            btn.Width = 100;
            btn.Height = 60;
            return btn;
        }

        private void classButton_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;

            // Every control in flpClass is a class button added by InitControl, so this cast
            // holds. The clicked button is matched by its text, so only the button with that text
            // gets the Aqua highlight.
            foreach (Button item in flpClass.Controls)
            {
                if (btn.Text == item.Text)
                {
                    item.BackColor = System.Drawing.Color.Aqua;
                }
                else
                {
                    item.BackColor = System.Drawing.SystemColors.Control;
                }
            }

            flpGoods.Controls.Clear();

            // The goods buttons are rebuilt from the list on each click, so their colours reflect
            // the current IsSelected values, including earlier toggles.
            foreach (var set in mLocaList.Where(x => x.Name == btn.Text))
            {
                Button goodsBtn = CreateGoodsButton(set);
                flpGoods.Controls.Add(goodsBtn);
            }
        }

        private Button CreateGoodsButton(SegmentationWeightGoodSet set)
        {
            Button btn = new Button();
            btn.Text = set.Goods_Name;
            btn.Tag = set;
            btn.Click += new EventHandler(GoodsBtn_Click);
            btn.Width = 100;
            btn.Height = 60;
            if (set.IsSelected)
            {
                btn.BackColor = System.Drawing.Color.Aqua;
            }
            return btn;
        }

        private void GoodsBtn_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            var set = btn.Tag as SegmentationWeightGoodSet;
            // The button colour, not the flag, decides which way the toggle goes.
            // CreateGoodsButton and this handler keep the colour and the flag in step.
            if (btn.BackColor == System.Drawing.Color.Aqua)
            {
                set.IsSelected = false;
                btn.BackColor = System.Drawing.SystemColors.Control;
            }
            else
            {
                set.IsSelected = true;
                btn.BackColor = System.Drawing.Color.Aqua;
            }
        }

        private void CheckAddCreateConfig()
        {
            if (!System.IO.File.Exists(SegmentationWeightGoodsSetFileName))
            {
                XmlUtil.SerializerObjToFile(new List<SegmentationWeightGoodSet>(), SegmentationWeightGoodsSetFileName);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // DialogResult is set only when a list was written, but Close runs either way.
            if (mLocaList != null)
            {
                XmlUtil.SerializerObjToFile(mLocaList, SegmentationWeightGoodsSetFileName);
                DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a horizontal split with the class strip and the save button in the top
        /// panel, and the goods panel filling the bottom panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.flpClass = new FlowLayoutPanel();
            this.flpGoods = new FlowLayoutPanel();
            this.btnSave = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = BorderStyle.FixedSingle;
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.btnSave);
            this.splitContainer1.Panel1.Controls.Add(this.flpClass);
            this.splitContainer1.Panel2.Controls.Add(this.flpGoods);
            this.splitContainer1.Size = new System.Drawing.Size(1145, 600);
            this.splitContainer1.SplitterDistance = 72;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 0;
            // 
            // flpClass
            // 
            this.flpClass.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.flpClass.Location = new System.Drawing.Point(3, 3);
            this.flpClass.Name = "flpClass";
            this.flpClass.Size = new System.Drawing.Size(991, 64);
            this.flpClass.TabIndex = 0;
            // 
            // flpGoods
            // 
            this.flpGoods.Dock = DockStyle.Fill;
            this.flpGoods.Location = new System.Drawing.Point(0, 0);
            this.flpGoods.Name = "flpGoods";
            this.flpGoods.Size = new System.Drawing.Size(1143, 525);
            this.flpGoods.TabIndex = 0;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnSave.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSave.Location = new System.Drawing.Point(1001, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(114, 64);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "保存";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // SegmentationWeightGoodsSetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1145, 600);
            this.Controls.Add(this.splitContainer1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SegmentationWeightGoodsSetForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "产品配置";
            this.Load += new EventHandler(this.SegmentationWeightGoodsSetForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
