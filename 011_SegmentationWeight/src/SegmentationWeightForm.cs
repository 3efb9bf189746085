/*
 * Weighs cut goods on a serial scale, records and prints each weighing, and keeps pushing the
 * records to the server. Clicking 开始称重 opens the port and starts a reader thread. That thread
 * feeds text to ReadFrames, which assembles frames, parses them with the chosen IDataFormat and
 * keeps the last stable value in _stableWeight. Touching a goods button makes Weigh use that
 * value. The goods buttons are rebuilt from the 产品配置 file on load and whenever that dialog returns
 * OK. A background thread started on Load calls SyncToServer every two seconds while the
 * connection test passes; closing the form aborts it and closes the port.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BO.Utils;
using QUASALIA.WinFormControl;
using QUASALIA.WinFormControl.WeightDataFormat;
using SegmentationWeight.Rpc;
using SegmentationWeight.Rpc.Dto;

namespace SegmentationWeight
{
    /// <summary>
    /// Cutting-room weighing: the scale (SegmentationWeightContext) shows the weight; touching one of
    /// the goods chosen in 产品配置 records the stable weight less the deduction in the local database,
    /// prints its label, and a background loop pushes the records to the server.
    /// </summary>
    public class SegmentationWeightForm : Form, IAfterLogin
    {
        private readonly Label _weightLabel = new Label { Text = "0", Font = new Font("宋体", 48F), AutoSize = true };
        private readonly Label _countLabel = new Label { AutoSize = true, Font = new Font("宋体", 15F) };
        private readonly FlowLayoutPanel _goodsPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
        /// <summary>
        /// Holds the frame being assembled across ReadExisting chunks, since a frame can arrive
        /// split over several reads; only ReadFrames on the reader thread writes it.
        /// </summary>
        private readonly StringBuilder _frame = new StringBuilder();
        /// <summary>
        /// Set up and opened in ToggleScale; IsOpen serves both as the start/stop state and as the
        /// reader loop's run condition.
        /// </summary>
        private readonly SerialPort _port = new SerialPort();
        /// <summary>
        /// Chosen in ToggleScale before the port opens, so ReadFrames has a format as soon as data
        /// arrives.
        /// </summary>
        private IDataFormat _format;
        /// <summary>
        /// Null unless the last parsed frame was stable, so Weigh never uses an old weight once the
        /// scale moves; the reader thread writes it and the UI thread reads it.
        /// </summary>
        private decimal? _stableWeight;
        private Thread _syncThread;

        public string RoleName { get { return "分割称重员"; } }

        public Form Generate() { return this; }

        public SegmentationWeightForm()
        {
            Text = "分割称重";
            ClientSize = new Size(1024, 700);
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 110 };
            top.Controls.Add(_weightLabel);
            // The button passes itself so ToggleScale can switch its text between start and stop.
            top.Controls.Add(MakeButton("开始称重", (s, e) => ToggleScale((Button)s)));
            top.Controls.Add(MakeButton("称设置", (s, e) => new WeightSettingFrom().ShowDialog()));
            // The goods buttons are rebuilt only when the settings dialog returns OK.
            top.Controls.Add(MakeButton("产品配置", (s, e) => { if (new SegmentationWeightGoodsSetForm().ShowDialog() == DialogResult.OK) BuildGoods(); }));
            top.Controls.Add(MakeButton("退出", (s, e) => Close()));
            top.Controls.Add(_countLabel);
            Controls.Add(_goodsPanel);
            // The fill panel is added before the top panel so that the top-docked panel takes its
            // 110 pixels first and the goods panel fills the rest.
            Controls.Add(top);
            Load += (s, e) =>
            {
                BuildGoods();
                ShowCount();
                // The sync loop starts only once the form has loaded; as a background thread it
                // does not keep the process alive.
                _syncThread = new Thread(SyncTask) { IsBackground = true };
                _syncThread.Start();
            };
            FormClosing += (s, e) =>
            {
                // Closing the port also ends the reader thread, whose loop runs only while the
                // port is open.
                _syncThread?.Abort();
                if (_port.IsOpen) _port.Close();
            };
        }

        private void BuildGoods()
        {
            // Old buttons are cleared first, so a rebuild does not duplicate them; a missing file
            // leaves the panel empty.
            _goodsPanel.Controls.Clear();
            var file = SegmentationWeightGoodsSetForm.SegmentationWeightGoodsSetFileName;
            if (!File.Exists(file)) return;
            foreach (var goods in XmlUtil.DeserializeFromFile<List<SegmentationWeightGoodSet>>(file).Where(x => x.IsSelected))
            {
                // Each button's handler is bound to its own goods set.
                var set = goods;
                _goodsPanel.Controls.Add(MakeButton(goods.Goods_Name, (s, e) => Weigh(set)));
            }
        }

        private void ToggleScale(Button button)
        {
            // An open port means this click stops weighing, and closing it ends the reader loop.
            if (_port.IsOpen)
            {
                _port.Close();
                button.Text = "开始称重";
                return;
            }
            var config = SegmentationWeightContext.Config;
            // A null baud rate means the scale has not been configured.
            if (config.RateSet == null) throw new Exception("请先配置称相关信息");
            // Maps the model name to its frame parser; any name other than the first three falls
            // back to Xk3190D10.
            _format = config.WeightSet == "IND560" ? new IND560DataFormat() : config.WeightSet == "Xk3124" ? new Xk3124DataFormat()
                : config.WeightSet == "Xk3190A9" ? (IDataFormat)new Xk3190A9DataFormat() : new Xk3190D10DataFormat();
            _port.PortName = config.ComSet;
            _port.BaudRate = config.RateSet.Value;
            // Data bits default to 8 when unset.
            _port.DataBits = config.BitSet ?? 8;
            _port.Open();
            // Polls every 5 ms while no bytes are waiting. Closing the port from the UI thread can
            // make the read throw; the filter swallows that only when the port is already closed,
            // so other failures still escape the thread.
            new Thread(() =>
            {
                try
                {
                    while (_port.IsOpen)
                    {
                        if (_port.BytesToRead == 0) Thread.Sleep(5);
                        else ReadFrames(_port.ReadExisting());
                    }
                }
                catch (Exception) when (!_port.IsOpen)
                {
                }
            }) { IsBackground = true }.Start();
            button.Text = "停止称重";
        }

        /// <summary>Collects frames (Beginchar … Endchar at DataLength) and shows each parsed weight.</summary>
        private void ReadFrames(string data)
        {
            foreach (var c in data)
            {
                // A begin character always starts a new frame and discards any partial one.
                if (c == _format.Beginchar) _frame.Clear();
                // Characters before the first begin character are dropped; once a frame has
                // started, every character is kept.
                if (c == _format.Beginchar || _frame.Length > 0) _frame.Append(c);
                // A frame is parsed once it reaches DataLength characters; for example, with a
                // DataLength of 12, characters 1 to 11 only accumulate and the 12th triggers
                // parsing.
                if (_frame.Length < _format.DataLength) continue;
                string weight;
                bool stable;
                if (_format.ParseAscii(_frame.ToString(), out weight, out stable))
                {
                    var value = decimal.Parse(weight);
                    // Only a stable reading can be weighed; an unstable one clears the stored
                    // value but is still shown.
                    _stableWeight = stable ? value : (decimal?)null;
                    // BeginInvoke is needed because this runs on the reader thread; the configured
                    // format, with 0.00 as the default, shapes the shown number.
                    BeginInvoke(new Action(() => _weightLabel.Text = string.Format("{0:" + (SegmentationWeightContext.Config.Format ?? "0.00") + "}", value)));
                }
                // The buffer is cleared whether or not parsing succeeded, so a bad frame is
                // dropped and the next begin character starts afresh.
                _frame.Clear();
            }
        }

        private void Weigh(SegmentationWeightGoodSet goods)
        {
            // Subtracts the configured deduction from the last stable weight, so 25.40 less 0.40
            // gives 25.00. With no stable reading the base is 0, so a non-negative deduction
            // leaves nothing positive and the weighing is refused.
            var weight = (_stableWeight ?? 0) - (SegmentationWeightContext.Config.Discont ?? 0);
            if (weight <= 0) throw new Exception("没有稳定的重量");
            // The barcode is the day as yyyyMMdd followed by a six-digit serial one past today's
            // count; with 42 records already today, the serial is 000043.
            var serial = SegmentationWeightRecordRpc.GetTodayTotalCount(DateTime.Today) + 1;
            var record = new SegmentationWeightRecord
            {
                BarCode = string.Format("{0:yyyyMMdd}{1:D6}", DateTime.Today, serial),
                Goods_ID = goods.Goods_ID,
                Goods_Name = goods.Goods_Name,
                Goods_Spec = goods.Goods_Spec,
                Weight = weight
            };
            SegmentationWeightRecordRpc.GetInstance().Insert(record);
            // The label's barcode and QR code both carry the record's barcode.
            SegmentationWeightPrint.Print(new PrintEntity { Goods_Name = goods.Goods_Name, Date = DateTime.Today, Weight = weight.ToString(), BarCode = record.BarCode, _2DQRCode = record.BarCode });
            // Refreshes the day's count shown on screen.
            ShowCount();
        }

        private void ShowCount()
        {
            _countLabel.Text = "今日：" + SegmentationWeightRecordRpc.GetTodayTotalCount(DateTime.Today);
        }

        private void SyncTask()
        {
            while (true)
            {
                try
                {
                    // Syncing is tried only when the connection test passes. Any failure is
                    // written to a log file named by the current second, so the loop keeps
                    // running.
                    if (LoginRpcUtil.TestConnection())
                        SegmentationWeightRecordRpc.GetInstance().SyncToServer();
                }
                catch (Exception ex)
                {
                    File.WriteAllText($"{DateTime.Now:yyyyMMddHHmmss}log.txt", ex.ToString());
                }
                // Waits two seconds between attempts, whether or not the attempt worked.
                Thread.Sleep(2000);
            }
        }

        private static Button MakeButton(string text, EventHandler click)
        {
            // All buttons share one size and font.
            var button = new Button { Text = text, Size = new Size(120, 80), Font = new Font("宋体", 15F) };
            button.Click += click;
            return button;
        }
    }
}
