/*
 * Lets the user choose a scale model, serial port, baud rate and data bits from fixed lists, and
 * enter a display format, a deduction, a read mode and a min/max range, all kept in
 * GradeContext.Config. The constructor binds each list to its combo box, then maps stored config
 * values back to list positions, using defaults when a value is missing. saveBtn_Click turns the
 * selected positions back into values through the same lists, checks the numeric text, and calls
 * GradeContext.Save only when every check passes.
 */
namespace WeighAndGrading {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using QUASALIA.WinFormControl;

	public class GradeSettingFrom : Form {
		private IContainer components;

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

		private Label label6;

		private UTextBoxWithPad format;

		private UTextBoxWithPad discont;

		/// <summary>
		/// These lists become DataSource of the combo boxes in the constructor, so a box's
		/// SelectedIndex is also an index into its list; saveBtn_Click relies on this to turn a
		/// selection back into a value.
		/// </summary>
		private List<string> weight = new List<string>() {
			"IND560",
			"Xk3124",
			"Xk3190A9",
			"Xk3190D10"
		};

		private List<string> com = new List<string>() {
			"COM1",
			"COM2",
			"COM3",
			"COM4",
			"COM5"
		};

		private List<string> rate = new List<string>() {
			"4800",
			"7200",
			"9600"
		};

		private List<string> bit = new List<string>() {
			"5",
			"6",
			"7",
			"8"
		};

		private ComboBox weightReadType;

		private Label label7;

		private Label label8;

		private UTextBoxWithPad minInput;

		private UTextBoxWithPad maxInput;

		private List<string> weightRead = new List<string>() {
			"稳定读取",
			"连续发送"
		};

		public GradeSettingFrom() {
			this.InitializeComponent();
			this.weightSet.DataSource = this.weight;
			this.comSet.DataSource = this.com;
			this.rateSet.DataSource = this.rate;
			this.bitSet.DataSource = this.bit;
			this.weightReadType.DataSource = this.weightRead;
			if (!string.IsNullOrEmpty(GradeContext.Config.WeightSet)) {
				// A stored name not in the list gives IndexOf -1, which leaves the box with no
				// selection.
				this.weightSet.SelectedIndex = this.weight.IndexOf(GradeContext.Config.WeightSet);
			} else {
				this.weightSet.SelectedIndex = 0;
			}

			if (!string.IsNullOrEmpty(GradeContext.Config.ComSet)) {
				this.comSet.SelectedIndex = this.com.IndexOf(GradeContext.Config.ComSet);
			} else {
				this.comSet.SelectedIndex = 0;
			}

			// RateSet and BitSet are matched against the lists as text, so a stored 9600 is found
			// at index 2; when unset, 9600 (index 2) and 8 (index 3) are chosen by position.
			if (GradeContext.Config.RateSet != null) {
				this.rateSet.SelectedIndex = this.rate.IndexOf(GradeContext.Config.RateSet.ToString());
			} else {
				this.rateSet.SelectedIndex = 2;
			}

			if (GradeContext.Config.BitSet != null) {
				this.bitSet.SelectedIndex = this.bit.IndexOf(GradeContext.Config.BitSet.ToString());
			} else {
				this.bitSet.SelectedIndex = 3;
			}

			if (string.IsNullOrEmpty(GradeContext.Config.Format)) {
				this.format.Text = "0.00";
			} else {
				this.format.Text = GradeContext.Config.Format;
			}

			if (GradeContext.Config.Discont == null) {
				this.discont.Text = "0.00";
			} else {
				this.discont.Text = GradeContext.Config.Discont.ToString();
			}
			
			// WeightType is used directly as a position in weightRead, so only 0 or 1 matches an
			// entry.
			this.weightReadType.SelectedIndex = GradeContext.Config.WeightType;
			this.minInput.Text = GradeContext.Config.MinWeight.ToString();
			this.maxInput.Text = GradeContext.Config.MaxWeight.ToString();
		}

		private void saveBtn_Click(object sender, EventArgs e) {
			GradeContext.Config.WeightSet = this.weight[this.weightSet.SelectedIndex];
			GradeContext.Config.ComSet = this.com[this.comSet.SelectedIndex];
			GradeContext.Config.RateSet = int.Parse(this.rate[this.rateSet.SelectedIndex]);
			GradeContext.Config.BitSet = int.Parse(this.bit[this.bitSet.SelectedIndex]);
			GradeContext.Config.Format = this.format.Text;
			GradeContext.Config.WeightType = this.weightReadType.SelectedIndex;
			// The range is read and stored only in read mode 1, the second entry; in mode 0 the
			// stored MinWeight and MaxWeight keep their values. Input is trimmed first, so
			// surrounding spaces are accepted.
			if (GradeContext.Config.WeightType == 1) {
				decimal min = 0;
				decimal max = 0;
				if (!decimal.TryParse(this.minInput.Text.Trim(), out min)) {
					throw new Exception("连续发送时 必须输入有效区间");
				}

				if (!decimal.TryParse(this.maxInput.Text.Trim(), out max)) {
					throw new Exception("连续发送时 必须输入有效区间");
				}

				GradeContext.Config.MinWeight = min;
				GradeContext.Config.MaxWeight = max;
			}

			// Empty deduction text is stored as 0; any other text must parse as a decimal or the
			// method stops with an exception.
			if (!string.IsNullOrEmpty(this.discont.Text)) {
				decimal newDiscont;
				if (decimal.TryParse(this.discont.Text, out newDiscont)) {
					GradeContext.Config.Discont = newDiscont;
				} else {
					throw new Exception("扣重格式输入不正确");
				}
			} else {
				GradeContext.Config.Discont = 0.0M;
			}

			// Reached only when nothing above threw; after a throw, fields already assigned stay
			// changed in GradeContext.Config but Save is not called.
			GradeContext.Save();
			MessageBox.Show("保存成功！");
		}

		private void closeBtn_Click(object sender, EventArgs e) {
			this.Close();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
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
			this.label6 = new Label();
			this.format = new UTextBoxWithPad();
			this.discont = new UTextBoxWithPad();
			this.weightReadType = new ComboBox();
			this.label7 = new Label();
			this.label8 = new Label();
			this.minInput = new UTextBoxWithPad();
			this.maxInput = new UTextBoxWithPad();
			base.SuspendLayout();
			//
			// label5
			//
			this.label5.AutoSize = true;
			this.label5.Font = new Font("宋体", 15f);
			this.label5.Location = new Point(51, 230);
			this.label5.Name = "label5";
			this.label5.Size = new Size(109, 20);
			this.label5.TabIndex = 20;
			this.label5.Text = "显示格式：";
			//
			// closeBtn
			//
			this.closeBtn.Font = new Font("宋体", 15f);
			this.closeBtn.Location = new Point(173, 416);
			this.closeBtn.Name = "closeBtn";
			this.closeBtn.Size = new Size(75, 35);
			this.closeBtn.TabIndex = 19;
			this.closeBtn.Text = "关闭";
			this.closeBtn.UseVisualStyleBackColor = true;
			this.closeBtn.Click += new EventHandler(this.closeBtn_Click);
			//
			// saveBtn
			//
			this.saveBtn.Font = new Font("宋体", 15f);
			this.saveBtn.Location = new Point(67, 416);
			this.saveBtn.Name = "saveBtn";
			this.saveBtn.Size = new Size(75, 35);
			this.saveBtn.TabIndex = 18;
			this.saveBtn.Text = "保存";
			this.saveBtn.UseVisualStyleBackColor = true;
			this.saveBtn.Click += new EventHandler(this.saveBtn_Click);
			//
			// bitSet
			//
			this.bitSet.Font = new Font("宋体", 15f);
			this.bitSet.FormattingEnabled = true;
			this.bitSet.Location = new Point(173, 177);
			this.bitSet.Name = "bitSet";
			this.bitSet.Size = new Size(121, 28);
			this.bitSet.TabIndex = 15;
			//
			// rateSet
			//
			this.rateSet.Font = new Font("宋体", 15f);
			this.rateSet.FormattingEnabled = true;
			this.rateSet.Location = new Point(173, 125);
			this.rateSet.Name = "rateSet";
			this.rateSet.Size = new Size(121, 28);
			this.rateSet.TabIndex = 16;
			//
			// comSet
			//
			this.comSet.Font = new Font("宋体", 15f);
			this.comSet.FormattingEnabled = true;
			this.comSet.Location = new Point(173, 75);
			this.comSet.Name = "comSet";
			this.comSet.Size = new Size(121, 28);
			this.comSet.TabIndex = 17;
			//
			// weightSet
			//
			this.weightSet.Font = new Font("宋体", 15f);
			this.weightSet.FormattingEnabled = true;
			this.weightSet.Location = new Point(173, 27);
			this.weightSet.Name = "weightSet";
			this.weightSet.Size = new Size(121, 28);
			this.weightSet.TabIndex = 14;
			//
			// label4
			//
			this.label4.AutoSize = true;
			this.label4.Font = new Font("宋体", 15f);
			this.label4.Location = new Point(51, 180);
			this.label4.Name = "label4";
			this.label4.Size = new Size(89, 20);
			this.label4.TabIndex = 13;
			this.label4.Text = "数据位：";
			//
			// label3
			//
			this.label3.AutoSize = true;
			this.label3.Font = new Font("宋体", 15f);
			this.label3.Location = new Point(51, 128);
			this.label3.Name = "label3";
			this.label3.Size = new Size(89, 20);
			this.label3.TabIndex = 12;
			this.label3.Text = "波特率：";
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Font = new Font("宋体", 15f);
			this.label2.Location = new Point(51, 78);
			this.label2.Name = "label2";
			this.label2.Size = new Size(89, 20);
			this.label2.TabIndex = 11;
			this.label2.Text = "端口号：";
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Font = new Font("宋体", 15f);
			this.label1.Location = new Point(51, 30);
			this.label1.Name = "label1";
			this.label1.Size = new Size(89, 20);
			this.label1.TabIndex = 10;
			this.label1.Text = "称型号：";
			//
			// label6
			//
			this.label6.AutoSize = true;
			this.label6.Font = new Font("宋体", 15f);
			this.label6.Location = new Point(51, 281);
			this.label6.Name = "label6";
			this.label6.Size = new Size(69, 20);
			this.label6.TabIndex = 22;
			this.label6.Text = "扣重：";
			//
			// format
			//
			this.format.Font = new Font("宋体", 14f);
			this.format.Location = new Point(173, 224);
			this.format.Name = "format";
			this.format.Size = new Size(121, 29);
			this.format.TabIndex = 23;
			this.format.Type = UTextBoxWithPad.TextBoxType.Number;
			//
			// discont
			//
			this.discont.Font = new Font("宋体", 14f);
			this.discont.Location = new Point(173, 272);
			this.discont.Name = "discont";
			this.discont.Size = new Size(121, 29);
			this.discont.TabIndex = 24;
			this.discont.Type = UTextBoxWithPad.TextBoxType.Number;
			//
			// weightReadType
			//
			this.weightReadType.Font = new Font("宋体", 15f);
			this.weightReadType.FormattingEnabled = true;
			this.weightReadType.Location = new Point(173, 321);
			this.weightReadType.Name = "weightReadType";
			this.weightReadType.Size = new Size(121, 28);
			this.weightReadType.TabIndex = 26;
			//
			// label7
			//
			this.label7.AutoSize = true;
			this.label7.Font = new Font("宋体", 15f);
			this.label7.Location = new Point(51, 324);
			this.label7.Name = "label7";
			this.label7.Size = new Size(109, 20);
			this.label7.TabIndex = 25;
			this.label7.Text = "读取方式：";
			//
			// label8
			//
			this.label8.AutoSize = true;
			this.label8.Font = new Font("宋体", 15f);
			this.label8.Location = new Point(51, 368);
			this.label8.Name = "label8";
			this.label8.Size = new Size(109, 20);
			this.label8.TabIndex = 27;
			this.label8.Text = "有效区间：";
			//
			// minInput
			//
			this.minInput.Font = new Font("宋体", 12f);
			this.minInput.Location = new Point(173, 368);
			this.minInput.Name = "minInput";
			this.minInput.Size = new Size(55, 26);
			this.minInput.TabIndex = 28;
			this.minInput.Type = UTextBoxWithPad.TextBoxType.Number;
			//
			// maxInput
			//
			this.maxInput.Font = new Font("宋体", 12f);
			this.maxInput.Location = new Point(239, 368);
			this.maxInput.Name = "maxInput";
			this.maxInput.Size = new Size(55, 26);
			this.maxInput.TabIndex = 29;
			this.maxInput.Type = UTextBoxWithPad.TextBoxType.Number;
			//
			// GradeSettingFrom
			//
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(354, 473);
			base.ControlBox = false;
			base.Controls.Add(this.maxInput);
			base.Controls.Add(this.minInput);
			base.Controls.Add(this.label8);
			base.Controls.Add(this.weightReadType);
			base.Controls.Add(this.label7);
			base.Controls.Add(this.discont);
			base.Controls.Add(this.format);
			base.Controls.Add(this.label6);
			base.Controls.Add(this.label5);
			base.Controls.Add(this.closeBtn);
			base.Controls.Add(this.saveBtn);
			base.Controls.Add(this.bitSet);
			base.Controls.Add(this.rateSet);
			base.Controls.Add(this.comSet);
			base.Controls.Add(this.weightSet);
			base.Controls.Add(this.label4);
			base.Controls.Add(this.label3);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.label1);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.Name = "GradeSettingFrom";
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "称重设置";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
