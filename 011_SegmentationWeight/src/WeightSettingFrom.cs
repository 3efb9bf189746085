/*
 * Edits the scale and display settings held in the shared SegmentationWeightContext.Config. The
 * constructor binds each combo box to a fixed string list and selects the saved value by its
 * position in that list, falling back to a default when nothing is saved. saveBtn_Click maps the
 * selected positions back to strings or ints and checks the free-text fields. It writes everything
 * into Config and then calls SegmentationWeightContext.Save. Because combo values are restored and
 * read back by index, the order of each list is part of the stored format.
 */
using QUASALIA.WinFormControl;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SegmentationWeight
{
    public class WeightSettingFrom : Form
    {
        private System.ComponentModel.IContainer components = null;
        private UTextBoxWithPad maxInput;
        private UTextBoxWithPad minInput;
        private Label label8;
        private ComboBox weightReadType;
        private Label label7;
        private UTextBoxWithPad discont;
        private UTextBoxWithPad format;
        private Label label6;
        private Label label5;
        private Button closeBtn;
        private Button saveBtn;
        private ComboBox bitSet;
        private ComboBox rateSet;
        private ComboBox comSet;
        private ComboBox weightSet;
        private Label label4;
        private Label label3;
        private Label label2;
        private Label label1;

        /// <summary>
        /// Saved model names are matched back with IndexOf, so renaming an entry here stops it from
        /// matching a value saved under the old name.
        /// </summary>
        List<string> weight = new List<string> { "IND560", "Xk3124", "Xk3190A9", "Xk3190D10" };

        List<string> com = new List<string> { "COM1", "COM2", "COM3", "COM4", "COM5" };

        /// <summary>
        /// The values are kept as strings for display. saveBtn_Click parses the chosen one with
        /// int.Parse, so "9600" becomes 9600, and the constructor finds the saved int again through
        /// ToString.
        /// </summary>
        List<string> rate = new List<string> { "4800", "7200", "9600" };

        List<string> bit = new List<string> { "5", "6", "7", "8" };

        /// <summary>
        /// Config.WeightType stores the position in this list, not the text. Index 1 is the mode
        /// for which saveBtn_Click requires a weight range.
        /// </summary>
        List<string> weightRead = new List<string> { "稳定读取", "连续发送" };

        public WeightSettingFrom()
        {
            InitializeComponent();
            // The data sources are bound before any SelectedIndex is set, because each index
            // refers to an item of the bound list.
            weightSet.DataSource = weight;
            comSet.DataSource = com;
            rateSet.DataSource = rate;
            bitSet.DataSource = bit;
            weightReadType.DataSource = weightRead;
            if (!string.IsNullOrEmpty(SegmentationWeightContext.Config.WeightSet))
            {
                weightSet.SelectedIndex = weight.IndexOf(SegmentationWeightContext.Config.WeightSet);
            }
            else { weightSet.SelectedIndex = 0; }
            if (!string.IsNullOrEmpty(SegmentationWeightContext.Config.ComSet))
            {
                comSet.SelectedIndex = com.IndexOf(SegmentationWeightContext.Config.ComSet);
            }
            else { comSet.SelectedIndex = 0; }
            // With nothing saved, the rate falls back to index 2, "9600", and the data bits below
            // fall back to index 3, "8".
            if (SegmentationWeightContext.Config.RateSet.HasValue)
            {
                rateSet.SelectedIndex = rate.IndexOf(SegmentationWeightContext.Config.RateSet.ToString());
            }
            else { rateSet.SelectedIndex = 2; }
            if (SegmentationWeightContext.Config.BitSet.HasValue)
            {
                bitSet.SelectedIndex = bit.IndexOf(SegmentationWeightContext.Config.BitSet.ToString());
            }
            else { bitSet.SelectedIndex = 3; }
            // An empty saved format and a missing deduction both show "0.00" as the starting text.
            if (!string.IsNullOrEmpty(SegmentationWeightContext.Config.Format))
            {
                format.Text = SegmentationWeightContext.Config.Format;
            }
            else { format.Text = "0.00"; }
            if (SegmentationWeightContext.Config.Discont.HasValue)
            {
                discont.Text = SegmentationWeightContext.Config.Discont.ToString();
            }
            else { discont.Text = "0.00"; }
            // WeightType is used directly as the index, so it must stay within the two entries of
            // weightRead.
            weightReadType.SelectedIndex = SegmentationWeightContext.Config.WeightType;
            // Min and max are always shown, whatever the read mode, but saveBtn_Click stores them
            // only in mode 1.
            this.minInput.Text = SegmentationWeightContext.Config.MinWeight.ToString();
            this.maxInput.Text = SegmentationWeightContext.Config.MaxWeight.ToString();
        }

        private void saveBtn_Click(object sender, EventArgs e)
        {
            // Each assignment goes straight into the shared Config as it runs. A later exception
            // therefore leaves these values changed in memory, but Save is not called.
            SegmentationWeightContext.Config.WeightSet = weight[weightSet.SelectedIndex];
            SegmentationWeightContext.Config.ComSet = com[comSet.SelectedIndex];
            SegmentationWeightContext.Config.RateSet = int.Parse(rate[rateSet.SelectedIndex]);
            SegmentationWeightContext.Config.BitSet = int.Parse(bit[bitSet.SelectedIndex]);
            SegmentationWeightContext.Config.Format = format.Text;
            SegmentationWeightContext.Config.WeightType = weightReadType.SelectedIndex;
            if (SegmentationWeightContext.Config.WeightType == 1)
            {
                decimal min = 0;
                decimal max = 0;
                // Both bounds must parse as decimal after trimming, or the save stops with an
                // exception.
                if (!decimal.TryParse(minInput.Text.Trim(), out min))
                {
                    throw new Exception("连续发送时 必须输入有效区间");
                }
                if (!decimal.TryParse(maxInput.Text.Trim(), out max))
                {
                    throw new Exception("连续发送时 必须输入有效区间");
                }
                SegmentationWeightContext.Config.MinWeight = min;
                SegmentationWeightContext.Config.MaxWeight = max;
            }
            // A blank deduction means 0. Any other text must parse as decimal, or the save stops
            // with an exception.
            if (!string.IsNullOrEmpty(discont.Text))
            {
                decimal de = 0;
                if (decimal.TryParse(discont.Text, out de))
                {
                    SegmentationWeightContext.Config.Discont = de;
                }
                else
                {
                    throw new Exception("扣重格式输入不正确");
                }
            }
            else
            {
                SegmentationWeightContext.Config.Discont = 0;
            }
            // Reached only when every check has passed. The exceptions above propagate out of the
            // click handler instead of showing this message.
            SegmentationWeightContext.Save();
            MessageBox.Show("保存成功！");
        }

        private void closeBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.maxInput = new UTextBoxWithPad();
            this.minInput = new UTextBoxWithPad();
            this.label8 = new Label();
            this.weightReadType = new ComboBox();
            this.label7 = new Label();
            this.discont = new UTextBoxWithPad();
            this.format = new UTextBoxWithPad();
            this.label6 = new Label();
            this.label5 = new Label();
            this.closeBtn = new Button();
            this.saveBtn = new Button();
            this.bitSet = new ComboBox();
            this.rateSet = new ComboBox();
            this.comSet = new ComboBox();
            this.weightSet = new ComboBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // maxInput
            // 
            this.maxInput.Font = new System.Drawing.Font("宋体", 12F);
            this.maxInput.Location = new System.Drawing.Point(262, 370);
            this.maxInput.Name = "maxInput";
            this.maxInput.Size = new System.Drawing.Size(55, 26);
            this.maxInput.TabIndex = 67;
            this.maxInput.Type = UTextBoxWithPad.TextBoxType.Number;
            // 
            // minInput
            // 
            this.minInput.Font = new System.Drawing.Font("宋体", 12F);
            this.minInput.Location = new System.Drawing.Point(196, 370);
            this.minInput.Name = "minInput";
            this.minInput.Size = new System.Drawing.Size(55, 26);
            this.minInput.TabIndex = 66;
            this.minInput.Type = UTextBoxWithPad.TextBoxType.Number;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("宋体", 15F);
            this.label8.Location = new System.Drawing.Point(74, 370);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(109, 20);
            this.label8.TabIndex = 65;
            this.label8.Text = "有效区间：";
            // 
            // weightReadType
            // 
            this.weightReadType.Font = new System.Drawing.Font("宋体", 15F);
            this.weightReadType.FormattingEnabled = true;
            this.weightReadType.Location = new System.Drawing.Point(196, 323);
            this.weightReadType.Name = "weightReadType";
            this.weightReadType.Size = new System.Drawing.Size(121, 28);
            this.weightReadType.TabIndex = 64;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("宋体", 15F);
            this.label7.Location = new System.Drawing.Point(74, 326);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(109, 20);
            this.label7.TabIndex = 63;
            this.label7.Text = "读取方式：";
            // 
            // discont
            // 
            this.discont.Font = new System.Drawing.Font("宋体", 14F);
            this.discont.Location = new System.Drawing.Point(196, 274);
            this.discont.Name = "discont";
            this.discont.Size = new System.Drawing.Size(121, 29);
            this.discont.TabIndex = 62;
            this.discont.Type = UTextBoxWithPad.TextBoxType.Number;
            // 
            // format
            // 
            this.format.Font = new System.Drawing.Font("宋体", 14F);
            this.format.Location = new System.Drawing.Point(196, 226);
            this.format.Name = "format";
            this.format.Size = new System.Drawing.Size(121, 29);
            this.format.TabIndex = 61;
            this.format.Type = UTextBoxWithPad.TextBoxType.Number;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("宋体", 15F);
            this.label6.Location = new System.Drawing.Point(74, 283);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(69, 20);
            this.label6.TabIndex = 60;
            this.label6.Text = "扣重：";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("宋体", 15F);
            this.label5.Location = new System.Drawing.Point(74, 232);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(109, 20);
            this.label5.TabIndex = 59;
            this.label5.Text = "显示格式：";
            // 
            // closeBtn
            // 
            this.closeBtn.Font = new System.Drawing.Font("宋体", 15F);
            this.closeBtn.Location = new System.Drawing.Point(212, 416);
            this.closeBtn.Name = "closeBtn";
            this.closeBtn.Size = new System.Drawing.Size(75, 35);
            this.closeBtn.TabIndex = 58;
            this.closeBtn.Text = "关闭";
            this.closeBtn.UseVisualStyleBackColor = true;
            this.closeBtn.Click += new EventHandler(this.closeBtn_Click);
            // 
            // saveBtn
            // 
            this.saveBtn.Font = new System.Drawing.Font("宋体", 15F);
            this.saveBtn.Location = new System.Drawing.Point(106, 416);
            this.saveBtn.Name = "saveBtn";
            this.saveBtn.Size = new System.Drawing.Size(75, 35);
            this.saveBtn.TabIndex = 57;
            this.saveBtn.Text = "保存";
            this.saveBtn.UseVisualStyleBackColor = true;
            this.saveBtn.Click += new EventHandler(this.saveBtn_Click);
            // 
            // bitSet
            // 
            this.bitSet.Font = new System.Drawing.Font("宋体", 15F);
            this.bitSet.FormattingEnabled = true;
            this.bitSet.Location = new System.Drawing.Point(196, 179);
            this.bitSet.Name = "bitSet";
            this.bitSet.Size = new System.Drawing.Size(121, 28);
            this.bitSet.TabIndex = 54;
            // 
            // rateSet
            // 
            this.rateSet.Font = new System.Drawing.Font("宋体", 15F);
            this.rateSet.FormattingEnabled = true;
            this.rateSet.Location = new System.Drawing.Point(196, 127);
            this.rateSet.Name = "rateSet";
            this.rateSet.Size = new System.Drawing.Size(121, 28);
            this.rateSet.TabIndex = 55;
            // 
            // comSet
            // 
            this.comSet.Font = new System.Drawing.Font("宋体", 15F);
            this.comSet.FormattingEnabled = true;
            this.comSet.Location = new System.Drawing.Point(196, 77);
            this.comSet.Name = "comSet";
            this.comSet.Size = new System.Drawing.Size(121, 28);
            this.comSet.TabIndex = 56;
            // 
            // weightSet
            // 
            this.weightSet.Font = new System.Drawing.Font("宋体", 15F);
            this.weightSet.FormattingEnabled = true;
            this.weightSet.Location = new System.Drawing.Point(196, 29);
            this.weightSet.Name = "weightSet";
            this.weightSet.Size = new System.Drawing.Size(121, 28);
            this.weightSet.TabIndex = 53;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("宋体", 15F);
            this.label4.Location = new System.Drawing.Point(74, 182);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 20);
            this.label4.TabIndex = 52;
            this.label4.Text = "数据位：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 15F);
            this.label3.Location = new System.Drawing.Point(74, 130);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 20);
            this.label3.TabIndex = 51;
            this.label3.Text = "波特率：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 15F);
            this.label2.Location = new System.Drawing.Point(74, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 20);
            this.label2.TabIndex = 50;
            this.label2.Text = "端口号：";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 15F);
            this.label1.Location = new System.Drawing.Point(74, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 20);
            this.label1.TabIndex = 49;
            this.label1.Text = "称型号：";
            // 
            // WeightSettingFrom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(391, 481);
            this.Controls.Add(this.maxInput);
            this.Controls.Add(this.minInput);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.weightReadType);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.discont);
            this.Controls.Add(this.format);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.closeBtn);
            this.Controls.Add(this.saveBtn);
            this.Controls.Add(this.bitSet);
            this.Controls.Add(this.rateSet);
            this.Controls.Add(this.comSet);
            this.Controls.Add(this.weightSet);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WeightSettingFrom";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "称设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
