/*
 * Runs a WinForms weighing station for a weight bill: the operator fills in bill fields and farmer
 * rows, reads weights from a serial scale into weighing detail rows, then saves, prints or deletes
 * the bill through WeightBillRpc. The current bill lives in Dmo, and AppToUI and GetFromUI copy it
 * to and from the controls, with the working lists _details, _farmerDetails, _fDelete and
 * weightRecord in between. A reader thread parses scale frames into weightLabel, and the read
 * buttons take their value from that label through WeightValue. A second thread polls the server
 * every five seconds and patches the bill list shown in billGrid.
 */
#region using


using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QUASALIA.WinFormControl.WeightDataFormat;
using ClientPrint;
using GarlaLin.DocumentRenders;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Threading;
using BO;
using BO.BO;
using BO.Utils.BillRpc;
using QUASALIA.WinFormControl;
using BO.Utils;

#endregion


namespace ButcherWeight {

    #region 定义

    /// <summary>
    /// The role name and Generate let the form be offered after login; Generate hands back this
    /// instance rather than a new form.
    /// </summary>
    public class WeightForm : Form, IAfterLogin {
        public string RoleName {
            get { return "过磅员"; }
        }

        public Form Generate() {
            return this;
        }
        #endregion

        #region 字段


        /// <summary>
        /// The bill being edited. New bills start with ID 0, and delete and print refuse to run
        /// while ID is still 0.
        /// </summary>
        private BO.BO.WeightBill Dmo = new BO.BO.WeightBill();

        /// <summary>
        ///     养殖户明细
        /// </summary>
        private List<BO.BO.WeightBill_FarmerDetail> _farmerDetails = new List<BO.BO.WeightBill_FarmerDetail>();

        /// <summary>
        ///     称重信息
        /// </summary>
        private List<BO.BO.WeightBill_Detail> _details = new List<BO.BO.WeightBill_Detail>();

        /// <summary>
        /// Farmer rows that were already saved and then removed in the grid. They stay here with
        /// DeleteState set so that the next commit still sends them to the server.
        /// </summary>
        private List<BO.BO.WeightBill_FarmerDetail> _fDelete = new List<BO.BO.WeightBill_FarmerDetail>();

        /// <summary>
        /// Individual scale readings for the bill. Entries with ID 0 or Delete set are the ones
        /// commit sends; the list is cleared after each save and each load.
        /// </summary>
        private readonly List<BO.BO.WeightDetail> weightRecord = new List<BO.BO.WeightDetail>();

        /// <summary>
        /// Holds the characters of one scale frame between its begin character and its end. Only
        /// the reader thread touches it.
        /// </summary>
        private readonly StringBuilder _dataStrBuilder = new StringBuilder();

        /// <summary>
        /// The frame parser for the configured scale model, chosen in OpenSerialPort before the
        /// reader thread starts.
        /// </summary>
        private IDataFormat _dataFormat;

        /// <summary>
        /// 数据处理线程
        /// </summary>
        private Thread _inQueryThread;

        /// <summary>
        /// Keeps the InQuery loop running. It is set just before the reader starts and cleared by
        /// DisableWeight.
        /// </summary>
        private bool _mainProcessIsRun;

        /// <summary>
        /// Composite format string for the weight display. OpenSerialPort can replace it from the
        /// scale config, and DisableWeight restores the two-decimal default.
        /// </summary>
        private string format = "{0:0.00}";

        #endregion

        #region 数据

        /// <summary>
        /// Keeps SyncTask polling. Dispose clears it, so the loop ends after its current
        /// five-second sleep.
        /// </summary>
        private bool mainIsRun;

        /// <summary>
        /// 单据列表
        /// </summary>
        private List<BO.BO.WeightBillList> dmoList;

        #endregion

        #region 控件

        private IContainer components;
        private Panel panel1;
        private Button commitBtn;
        private Button readPiBtn;
        private Button readMaoBtn;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel2;
        private Label label7;
        private TextBox penMoneyInput;
        private TextBox remarkInput;
        private TextBox penPriceInput;
        private TextBox testCardNumberInput;
        private TextBox penWeightInput;
        private Label label14;
        private Label label13;
        private Label label12;
        private Label label11;
        private Label label10;
        private Label label8;
        private Panel panel3;
        private Panel panel4;
        private DataGridView farmerGrid;
        private Label label18;
        private DataGridView weightGrid;
        private DataGridView houseGird;
        private DataGridView abnormalGrid;
        private DataGridView billGrid;
        private Label label15;
        private Label label16;
        private Label label17;
        private Label label19;
        private Label label20;
        private Label label21;
        private Label label23;
        private Label label24;
        private Label label25;
        private TableLayoutPanel tableLayoutPanel3;
        private UDatePicker weightTimeSelect;
        private UDatePicker testTimeInput;
        private TextBox testManInput;
        private UComboBox supplierSelect;
        private UComboBox employeeSelect;
        private UComboBox carSelect;
        private UComboBox liveVarietiesSelect;
        private UComboBox purchaseTypeSelect;
        private UComboBox zoneSelect;
        private UComboBox hogGradeSelect;
        private Label label2;
        private Label label1;
        private UComboBox farmerSelect;
        private Label label3;
        private Button createBtn;
        private Button exitBtn;
        private Button deleteBtn;
        private Button printBtn;
        private Button weightSet;
        private CheckBox enableCheckBox;
        private Panel panel5;
        private Label weightLabel;
        private SerialPort weightSerialPort;
        private UComboBox qCarSelect;
        private Label label4;
        private UComboBox qSupplierSelect;
        private Label label5;
        private Button queryBtn;
        private ContextMenuStrip farmerMenu;
        private ToolStripMenuItem farmerDelete;
        private Button viewDetailBtn;
        private TextBox discontInput;
        private Label label9;
        private TextBox jingjianInput;
        private Label label6;
        private DataGridViewTextBoxColumn D_ID;
        private DataGridViewTextBoxColumn D_WeightBill_ID;
        private DataGridViewTextBoxColumn D_Index;
        private DataGridViewTextBoxColumn D_Number;
        private DataGridViewTextBoxColumn D_MaoWeight;
        private DataGridViewTextBoxColumn D_PiWeight;
        private DataGridViewTextBoxColumn D_Weight;
        private DataGridViewTextBoxColumn H_ID;
        private DataGridViewTextBoxColumn H_WeightBill_ID;
        private DataGridViewTextBoxColumn H_LiveColonyHouse_ID;
        private DataGridViewTextBoxColumn H_Index;
        private DataGridViewTextBoxColumn H_LiveColonyHouse_Name;
        private DataGridViewTextBoxColumn H_Number;
        private DataGridViewTextBoxColumn S_ID;
        private DataGridViewTextBoxColumn S_WeightBill_ID;
        private DataGridViewTextBoxColumn S_Sanction_ID;
        private DataGridViewTextBoxColumn S_AbnormalItem_ID;
        private DataGridViewTextBoxColumn S_Index;
        private DataGridViewTextBoxColumn S_AbnormalItem_Name;
        private DataGridViewTextBoxColumn S_Number;
        private DataGridViewTextBoxColumn F_ID;
        private DataGridViewTextBoxColumn F_WeightBill_ID;
        private DataGridViewTextBoxColumn F_Farmer_ID;
        private DataGridViewTextBoxColumn F_Index;
        private DataGridViewTextBoxColumn F_Farmer_Name;
        private DataGridViewTextBoxColumn F_Number;
        private DataGridViewTextBoxColumn F_Weight;
        private DataGridViewTextBoxColumn M_ID;
        private DataGridViewTextBoxColumn M_FinishWeight;
        private DataGridViewTextBoxColumn M_PrintNumber;
        private DataGridViewTextBoxColumn M_B3ID;
        private DataGridViewTextBoxColumn M_Car_Name;
        private DataGridViewTextBoxColumn M_Supplier_Name;
        private DataGridViewTextBoxColumn M_Employee_Name;
        private DataGridViewTextBoxColumn M_PurchaseType_Name;
        private DataGridViewTextBoxColumn M_Number;
        private DataGridViewTextBoxColumn M_Weight;
        private DataGridViewTextBoxColumn M_HouseNames;
        private DataGridViewTextBoxColumn M_SanctionMoney;
        private DataGridViewTextBoxColumn M_Remark;

        #endregion

        #region 构造


        /// <summary>
        /// Each combo box loads its choices from the named BaseInfoRpc list. The bill list is
        /// fetched once here and is replaced only by a query. The sync thread starts right away,
        /// before the form is shown.
        /// </summary>
        public WeightForm() {

            InitializeComponent();

            supplierSelect.Init("BaseInfoRpc/GetSupplierList");
            purchaseTypeSelect.Init("BaseInfoRpc/GetPurchaseTypeList");
            carSelect.Init("BaseInfoRpc/GetCarList");
            liveVarietiesSelect.Init("BaseInfoRpc/GetLiveVarietiesList");
            employeeSelect.Init("BaseInfoRpc/GetEmployeeList");
            hogGradeSelect.Init("BaseInfoRpc/GetHogGradeList");
            zoneSelect.Init("BaseInfoRpc/GetZoneList");

            farmerSelect.Init("BaseInfoRpc/GetFarmerList");
            // Turns off the top item for the farmer picker, which differs from the other combos.
            farmerSelect.EnableTopItem = false;

            qCarSelect.Init("BaseInfoRpc/GetCarList");
            qSupplierSelect.Init("BaseInfoRpc/GetSupplierList");

            weightTimeSelect.Date = DateTime.Now;
            // Leaves the test date blank so a new bill carries no test date until one is entered.
            testTimeInput.Date = null;

            dmoList = WeightBillRpc.GetWeightBillList();

            billGrid.AutoGenerateColumns = false;
            farmerGrid.AutoGenerateColumns = false;
            weightGrid.AutoGenerateColumns = false;
            houseGird.AutoGenerateColumns = false;
            abnormalGrid.AutoGenerateColumns = false;

            mainIsRun = true;
            var syncThread = new Thread(SyncTask);
            syncThread.Start();
            // On close the sync thread is aborted. Weighing is shut down only if the serial reader
            // is still alive, because exitBtn unchecks the box without raising Click.
            FormClosing += (o, args) => {
                if (syncThread.IsAlive) {
                    syncThread.Abort();
                }

                if (_inQueryThread != null && _inQueryThread.IsAlive) {
                    DisableWeight();
                }
            };
        }
        #endregion

        #region 事件与方法

        private void WeightForm_Load(object sender, EventArgs e) {
            BindWeightBill();
        }

        /// <summary>
        /// 后台线程
        /// </summary>
        private void SyncTask() {
            // Polls every five seconds. Each tuple carries an ID, a B3ID, a SanctionMoney and
            // HouseNames, and is matched against dmoList by ID. dmoList is read again on every
            // pass, so a newer query result is picked up.
            while (mainIsRun) {
                Thread.Sleep(5000);
                var has = false;
                var ids = WeightBillRpc.SyncBillB3IdsAndSanctionMoney();
                foreach (var item in ids) {
                    var row = dmoList.FirstOrDefault(x => x.ID == item.Item1);
                    if (row != null) {
                        row.B3ID = item.Item2;
                        row.SanctionMoney = item.Item3;
                        row.HouseNames = item.Item4;
                        if (!has) {
                            has = true;
                        }
                    }
                }

                // The grid is repainted on the UI thread only when at least one row changed, which
                // avoids an Invoke on idle polls.
                if (has) {
                    Invoke(new InvokeHandler(() => { billGrid.Refresh(); }));
                }
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindWeightBill() {
            // LINQ OrderBy is a stable sort, so rows are grouped by FinishWeight, with unfinished
            // (false) rows first. Within each group the earlier descending-ID order is kept.
            billGrid.DataSource = dmoList.OrderByDescending(x => x.ID).OrderBy(x => x.FinishWeight).ToList();
            foreach (DataGridViewRow row in billGrid.Rows) {
                // The colour rules run in order, so a printed bill shows the print colour even
                // when it is also finished. The cell values are unboxed straight to bool and int.
                if ((bool)row.Cells["M_FinishWeight"].Value) {
                    row.DefaultCellStyle.BackColor = Color.YellowGreen;
                }

                if ((int)row.Cells["M_PrintNumber"].Value > 0) {
                    row.DefaultCellStyle.BackColor = ColorTranslator.FromHtml("#CC9999");
                }
            }
            billGrid.Refresh();
        }

        private void exitBtn_Click(object sender, EventArgs e) {
            // Setting Checked in code does not go through enableCheckBox_Click, because that box
            // has AutoCheck off. The reader is stopped by the FormClosing handler instead.
            if (enableCheckBox.Checked) {
                enableCheckBox.Checked = false;
            }
            Close();
        }

        private void commitBtn_Click(object sender, EventArgs e) {

            // Saving needs at least one weighing row. UpdateOrInsertList later depends on this,
            // since it reads Details.First().
            if (!_details.Any()) {
                throw new Exception("没有称重记录");
            }

            // GetFromUI throws on a bad number, and that happens before Dmo's detail lists are
            // touched.
            GetFromUI();
            Dmo.Details.Clear();
            Dmo.Details.AddRange(_details.ToList());

            Dmo.FarmerDetails.Clear();
            Dmo.FarmerDetails.AddRange(_farmerDetails.ToList());
            // Removed farmer rows that were already saved go along with the live rows, marked by
            // DeleteState.
            Dmo.FarmerDetails.AddRange(_fDelete.ToList());


            // Only new readings (ID 0) and readings flagged Delete are sent. Unchanged saved
            // readings are left out.
            var list = weightRecord.Where(x => x.Delete || x.ID == 0).ToList();

            var success = WeightBillRpc.UpdateOrInsert(Dmo, list);
            weightRecord.Clear();

            // The grid list is patched locally instead of fetched again, and after that AppToUI
            // reloads the controls from Dmo.
            UpdateOrInsertList();

            BindWeightBill();

            if (success) {
                MessageBox.Show(@"保存成功！");
            }

            AppToUI();
        }


        /// <summary>
        /// 更新与插入列表
        /// </summary>
        private void UpdateOrInsertList() {
            // Finds the list row for the saved bill by Dmo.ID, or adds one when none exists. The
            // summary columns are then copied from Dmo and from its first weighing row.
            var list = dmoList.FirstOrDefault(x => x.ID == Dmo.ID);
            if (list == null) {
                list = new WeightBillList();
                list.ID = Dmo.ID;
                list.B3ID = Dmo.B3ID;
                dmoList.Add(list);
            }

            list.Car_Name = Dmo.Car_Name;
            list.Supplier_Name = Dmo.Supplier_Name;
            list.Employee_Name = Dmo.Employee_Name;
            list.PurchaseType_Name = Dmo.PurchaseType_Name;

            var detail = Dmo.Details.First();
            list.Number = detail.Number;
            list.Weight = detail.Weight;
            list.Remark = Dmo.Remark;
            // A bill counts as finished once both MaoWeight and PiWeight on the first row have a
            // value. BindWeightBill uses this flag for sorting and colouring.
            list.FinishWeight = detail.MaoWeight != null && detail.PiWeight != null;
        }

        private void createBtn_Click(object sender, EventArgs e) {
            // Starting a new bill replaces Dmo, and AppToUI then clears every control because the
            // new bill has no values.
            Dmo = new WeightBill();
            Dmo.WeighTime = DateTime.Now;
            AppToUI();
        }

        private void readMaoBtn_Click(object sender, EventArgs e) {

            // With no current grid row a new detail is appended; otherwise the reading is added to
            // the selected row.
            var detail = new WeightBill_Detail();
            if (weightGrid.CurrentRow == null) {
                _details.Add(detail);
                // The new detail is already in the list when Max is taken, so with indexes 1 and 2
                // present it gets 3.
                detail.Index = _details.Max(x => x.Index) + 1;
                detail.WeightBill_ID = Dmo.ID;
            }
            else {
                detail = weightGrid.CurrentRow.DataBoundItem as WeightBill_Detail;
            }

            // Readings add up. For example, MaoWeight 500 and a scale value of 320 give 820, and
            // Weight becomes 820 minus PiWeight, with a missing PiWeight counted as 0.
            detail.MaoWeight = (detail.MaoWeight ?? 0) + (WeightValue ?? 0);
            detail.Weight = (detail.MaoWeight ?? 0) - (detail.PiWeight ?? 0);

            var record = new WeightDetail();
            record.Time = DateTime.Now;
            record.Type = "毛重";
            record.Weight = WeightValue ?? 0;
            // The reading is tied to the detail's ID. For a detail that is not saved yet, that is
            // the detail's unsaved ID.
            record.WeightBill_Detail_ID = detail.ID;
            weightRecord.Add(record);

            // Rebinding makes a newly appended row appear, since a plain List raises no change
            // events.
            weightGrid.DataSource = _details;
            weightGrid.Refresh();

            // Setting WeightValue to 0 writes "0" through the display format. The next scale frame
            // overwrites it.
            WeightValue = 0;
        }

        private void readPiBtn_Click(object sender, EventArgs e) {

            // PiWeight always needs an existing row; unlike the MaoWeight read, this one never
            // creates a row.
            if (weightGrid.SelectedRows.Count == 0) {
                MessageBox.Show(@"请选中过磅记录");
                return;
            }

            var detail = weightGrid.CurrentRow.DataBoundItem as WeightBill_Detail;
            detail.PiWeight = (detail.PiWeight ?? 0) + (WeightValue ?? 0);
            // Nullable subtraction: if MaoWeight has no value yet, Weight also stays empty.
            detail.Weight = detail.MaoWeight - detail.PiWeight;

            var record = new WeightDetail();
            record.Time = DateTime.Now;
            record.Type = "皮重";
            record.Weight = WeightValue ?? 0;
            record.WeightBill_Detail_ID = detail.ID;
            weightRecord.Add(record);

            weightGrid.Refresh();

            WeightValue = 0;
        }

        private void farmerSelect_SelectedIndexChanged(object sender, EventArgs e) {
            // Clear at the end of this handler fires it again, and the IsEmpty check ends that
            // second call.
            if (farmerSelect.IsEmpty) {
                return;
            }
            var detail = new WeightBill_FarmerDetail();
            detail.Farmer_ID = farmerSelect.LongValue;
            // A farmer already in the list is ignored, so each Farmer_ID appears at most once.
            if (_farmerDetails.Any(x => x.Farmer_ID == detail.Farmer_ID)) {
                return;
            }
            detail.Farmer_Name = farmerSelect.DisplayValue;
            _farmerDetails.Add(detail);
            detail.Index = _farmerDetails.Max(x => x.Index) + 1;
            detail.WeightBill_ID = Dmo.ID;

            // Setting the source to null and back forces the grid to pick up the added item from
            // the plain List.
            farmerGrid.DataSource = null;
            farmerGrid.DataSource = _farmerDetails;
            farmerGrid.Refresh();

            farmerSelect.Clear();
        }

        /// <summary>
        /// 从界面获取
        /// </summary>
        private void GetFromUI() {

            // Combo values are copied straight into Dmo. Text fields that are empty become null,
            // and text that does not parse as a decimal throws with a field-specific message.
            Dmo.Employee_ID = employeeSelect.LongValue;
            Dmo.Employee_Name = employeeSelect.DisplayValue;
            Dmo.WeighTime = weightTimeSelect.Date;

            Dmo.Supplier_ID = supplierSelect.LongValue;
            Dmo.Supplier_Name = supplierSelect.DisplayValue;

            Dmo.Zone_ID = zoneSelect.LongValue;
            Dmo.Zone_Name = zoneSelect.DisplayValue;

            Dmo.PurchaseType_ID = null;
            if (!purchaseTypeSelect.IsEmpty) {
                // The purchase type ID is a short, so its value is parsed with short.Parse instead
                // of read through LongValue.
                Dmo.PurchaseType_ID = short.Parse(purchaseTypeSelect.Value);
            }
            Dmo.PurchaseType_Name = purchaseTypeSelect.DisplayValue;

            Dmo.Car_ID = carSelect.LongValue;
            Dmo.Car_Name = carSelect.DisplayValue;

            Dmo.LiveVarieties_ID = liveVarietiesSelect.LongValue;
            Dmo.LiveVarieties_Name = liveVarietiesSelect.DisplayValue;

            Dmo.HogGrade_ID = hogGradeSelect.LongValue;
            Dmo.HogGrade_Name = hogGradeSelect.DisplayValue;

            if (!string.IsNullOrEmpty(penWeightInput.Text)) {
                var weight = 0m;
                if (!decimal.TryParse(penWeightInput.Text.Trim(), out weight)) {
                    throw new Exception("棚前重量输入错误");
                }

                Dmo.ShackWeight = weight;
            }
            else {
                Dmo.ShackWeight = null;
            }

            if (!string.IsNullOrEmpty(penPriceInput.Text)) {
                var price = 0m;
                if (!decimal.TryParse(penPriceInput.Text.Trim(), out price)) {
                    throw new Exception("棚前单价输入错误");
                }

                Dmo.ShackPrice = price;
            }
            else {
                Dmo.ShackPrice = null;
            }

            if (!string.IsNullOrEmpty(penMoneyInput.Text)) {
                var money = 0m;
                if (!decimal.TryParse(penMoneyInput.Text.Trim(), out money)) {
                    throw new Exception("棚前金额输入错误");
                }

                Dmo.ShackMoney = money;
            }
            else {
                Dmo.ShackMoney = null;
            }


            if (!string.IsNullOrEmpty(jingjianInput.Text)) {
                var jingjian = 0m;
                if (!decimal.TryParse(jingjianInput.Text.Trim(), out jingjian)) {
                    throw new Exception("经检费输入错误");
                }

                Dmo.JingJianFee = jingjian;
            }
            else {
                Dmo.JingJianFee = null;
            }

            if (!string.IsNullOrEmpty(discontInput.Text)) {
                var discont = 0m;
                if (!decimal.TryParse(discontInput.Text.Trim(), out discont)) {
                    throw new Exception("猪场扣款输入错误");
                }

                Dmo.DiscontMoney = discont;
            }
            else {
                Dmo.DiscontMoney = null;
            }

            Dmo.AnimalTestNumber = testCardNumberInput.Text;
            Dmo.AnimalTestDate = testTimeInput.Date;
            Dmo.AnimalTestMan = testManInput.Text;
            Dmo.Remark = remarkInput.Text;

            //更新明细
            foreach (DataGridViewRow row in farmerGrid.Rows) {
                // Grid edits are copied back by matching Index, so Index values must be unique.
                // First throws if no list entry matches.
                var item = row.DataBoundItem as WeightBill_FarmerDetail;
                var detail = _farmerDetails.First(x => x.Index == item.Index);
                detail.Number = item.Number;
                detail.Weight = item.Weight;
            }

            foreach (DataGridViewRow row in weightGrid.Rows) {
                var item = row.DataBoundItem as WeightBill_Detail;
                var detail = _details.First(x => x.Index == item.Index);
                detail.Number = item.Number;
                detail.MaoWeight = item.MaoWeight;
                detail.PiWeight = item.PiWeight;
                // Weight is worked out again from the edited values, with a missing weight counted
                // as 0.
                detail.Weight = (item.MaoWeight ?? 0) - (item.PiWeight ?? 0);
            }

        }

        /// <summary>
        /// 将数据传入界面
        /// </summary>
        private void AppToUI() {
            // Every control is blanked first, so any field the bill lacks shows empty instead of
            // the previous bill's value.
            ResetControl();

            if (Dmo.Employee_ID.HasValue) {
                employeeSelect.Fill(Dmo.Employee_Name, Dmo.Employee_ID.ToString());
            }

            if (Dmo.WeighTime != null) {
                weightTimeSelect.Date = Dmo.WeighTime;
            }

            if (Dmo.Supplier_ID != null) {
                supplierSelect.Fill(Dmo.Supplier_Name, Dmo.Supplier_ID.ToString());
            }

            if (Dmo.Zone_ID.HasValue) {
                zoneSelect.Fill(Dmo.Zone_Name, Dmo.Zone_ID.ToString());
            }

            if (Dmo.PurchaseType_ID.HasValue) {
                purchaseTypeSelect.Fill(Dmo.PurchaseType_Name, Dmo.PurchaseType_ID.ToString());
            }

            if (Dmo.Car_ID.HasValue) {
                carSelect.Fill(Dmo.Car_Name, Dmo.Car_ID.ToString());
            }

            if (Dmo.LiveVarieties_ID.HasValue) {
                liveVarietiesSelect.Fill(Dmo.LiveVarieties_Name, Dmo.LiveVarieties_ID.ToString());
            }

            if (Dmo.HogGrade_ID.HasValue) {
                hogGradeSelect.Fill(Dmo.HogGrade_Name, Dmo.HogGrade_ID.ToString());
            }

            if (Dmo.ShackWeight.HasValue) {
                // The "#0.######" format drops trailing zeros: 12.50 shows as 12.5.
                penWeightInput.Text = Dmo.ShackWeight.Value.ToString("#0.######");
            }

            if (Dmo.ShackPrice.HasValue) {
                penPriceInput.Text = Dmo.ShackPrice.Value.ToString("#0.######");
            }

            if (Dmo.ShackMoney.HasValue) {
                penMoneyInput.Text = Dmo.ShackMoney.Value.ToString("#0.######");
            }
            if (Dmo.JingJianFee.HasValue) {
                jingjianInput.Text = Dmo.JingJianFee.Value.ToString("#0.######");
            }
            if (Dmo.DiscontMoney.HasValue) {
                discontInput.Text = Dmo.DiscontMoney.Value.ToString("#0.######");
            }


            if (!string.IsNullOrEmpty(Dmo.AnimalTestNumber)) {
                testCardNumberInput.Text = Dmo.AnimalTestNumber;
            }

            if (Dmo.AnimalTestDate.HasValue) {
                testTimeInput.Date = Dmo.AnimalTestDate.Value;
            }

            if (!string.IsNullOrEmpty(Dmo.AnimalTestMan)) {
                testManInput.Text = Dmo.AnimalTestMan;
            }

            if (!string.IsNullOrEmpty(Dmo.Remark)) {
                remarkInput.Text = Dmo.Remark;
            }


            // Farmer rows marked deleted are hidden. The pending delete list and the reading list
            // are reset for the loaded bill.
            _farmerDetails = Dmo.FarmerDetails.Where(x => !x.DeleteState).ToList();
            _details = Dmo.Details.ToList();
            _fDelete.Clear();
            weightRecord.Clear();


            // Grids are bound only when there is data; ResetControl has already left them unbound.
            if (_farmerDetails.Any()) {
                farmerGrid.DataSource = _farmerDetails;
            }
            if (_details.Any()) {
                weightGrid.DataSource = _details;
            }
        }

        private void ResetControl() {
            employeeSelect.Clear();
            weightTimeSelect.Date = null;
            supplierSelect.Clear();
            zoneSelect.Clear();
            purchaseTypeSelect.Clear();
            carSelect.Clear();
            liveVarietiesSelect.Clear();
            hogGradeSelect.Clear();
            penWeightInput.Text = null;
            penPriceInput.Text = null;
            penMoneyInput.Text = null;
            jingjianInput.Text = null;
            discontInput.Text = null;
            testCardNumberInput.Text = null;
            testTimeInput.Date = null;
            testManInput.Text = null;
            remarkInput.Text = null;
            farmerGrid.DataSource = null;
            weightGrid.DataSource = null;
        }

        private void billGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e) {
            // A row index below zero is the header row, so it is ignored.
            if (e.RowIndex < 0) {
                return;
            }
            // The bill's ID comes from the hidden M_ID column, and the full bill is loaded from
            // the server.
            var id = Convert.ToInt64(billGrid.CurrentRow.Cells["M_ID"].Value);
            Dmo = WeightBillRpc.Load(id);
            AppToUI();
        }

        private void weightSet_Click(object sender, EventArgs e) {
            new WeightConfig().ShowDialog();
        }

        private void deleteBtn_Click(object sender, EventArgs e) {
            // Only a bill that has been saved can be deleted.
            if (Dmo.ID == 0) {
                throw new Exception("无效的单据");
            }
            WeightBillRpc.Delete(Dmo.ID);

            // The local list entry is removed by ID, and then the form moves to a fresh empty
            // bill.
            if (dmoList.Any(x => x.ID == Dmo.ID)) {
                var index = dmoList.FindIndex(x => x.ID == Dmo.ID);
                dmoList.RemoveAt(index);
                BindWeightBill();
            }

            createBtn_Click(sender, e);
            MessageBox.Show(@"删除成功！");
        }

        private void queryBtn_Click(object sender, EventArgs e) {
            // The query result replaces dmoList, which the sync thread also reads on its next
            // pass.
            dmoList = WeightBillRpc.GetWeightBillList(qCarSelect.LongValue, qSupplierSelect.LongValue);
            BindWeightBill();
        }

        private void farmerGrid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e) {
            // A right click first selects the clicked row, so farmerDelete works on that row.
            if (e.Button == MouseButtons.Right) {
                if (e.RowIndex >= 0) {
                    if (!farmerGrid.Rows[e.RowIndex].Selected) {
                        farmerGrid.ClearSelection();
                        farmerGrid.Rows[e.RowIndex].Selected = true;
                    }
                    farmerMenu.Show(MousePosition.X, MousePosition.Y);
                }
            }
        }

        private void farmerDelete_Click(object sender, EventArgs e) {
            var detail = farmerGrid.CurrentRow.DataBoundItem as WeightBill_FarmerDetail;
            _farmerDetails.Remove(detail);
            // The remaining rows are numbered 1..n again, which keeps Index unique for GetFromUI.
            for (var i = 0; i < _farmerDetails.Count; i++) {
                _farmerDetails[i].Index = i + 1;
            }

            // Rows with ID 0 were never saved and are simply dropped. Saved rows are flagged and
            // kept for the next commit.
            if (detail.ID != 0) {
                detail.DeleteState = true;
                _fDelete.Add(detail);
            }

            farmerGrid.DataSource = null;
            if (_farmerDetails.Any()) {
                farmerGrid.DataSource = _farmerDetails;
            }
            farmerGrid.Refresh();
        }

        private void viewDetailBtn_Click(object sender, EventArgs e) {

            if (_details.Count == 0) {
                MessageBox.Show("没有过磅记录");
                return;
            }

            // Records are loaded and totals recalculated only for the first weighing row.
            var detail = _details.First();

            if (detail.ID != 0) {
                var record = WeightBillRpc.GetWeightRecord(detail.ID);
                // Going through the records by descending ID and inserting each at position 0
                // leaves them in ascending order at the front; IDs 9, 7, 5 end up as 5, 7, 9.
                // Records already held are skipped.
                foreach (var item in record.OrderByDescending(x => x.ID)) {
                    if (!weightRecord.Any(x => x.ID == item.ID)) {
                        weightRecord.Insert(0, item);
                    }
                }
            }

            if (new RecordView(weightRecord).ShowDialog() == DialogResult.OK) {

                // After OK, MaoWeight and PiWeight are set again to the sums of the records of
                // each type that are not deleted.
                detail.MaoWeight = weightRecord.Where(x => x.Type == "毛重" && !x.Delete).Sum(x => x.Weight);
                detail.PiWeight = weightRecord.Where(x => x.Type == "皮重" && !x.Delete).Sum(x => x.Weight);
                detail.Weight = detail.MaoWeight - detail.PiWeight;
                weightGrid.Refresh();
            }
        }

        /// <summary>
        /// This handler is shared by the amount, fee, deduction and weight boxes. Text that does
        /// not parse counts as zero.
        /// </summary>
        private void penMoneyInput_TextChanged(object sender, EventArgs e) {
            var curMoney = 0m;
            var curTemp = 0m;
            if (!string.IsNullOrEmpty(penMoneyInput.Text) && decimal.TryParse(penMoneyInput.Text, out curTemp)) {
                curMoney += curTemp;
            }

            if (!string.IsNullOrEmpty(jingjianInput.Text) && decimal.TryParse(jingjianInput.Text, out curTemp)) {
                curMoney += curTemp;
            }

            if (!string.IsNullOrEmpty(discontInput.Text) && decimal.TryParse(discontInput.Text, out curTemp)) {
                curMoney -= curTemp;
            }

            var totalKg = 0m;
            if (!string.IsNullOrEmpty(penWeightInput.Text) && decimal.TryParse(penWeightInput.Text, out curTemp)) {
                totalKg = curTemp;
            }

            if (totalKg == 0) {
                penPriceInput.Text = "0";
                return;
            }

            // Unit price = (amount + fee - deduction) / weight, rounded to two places. For
            // example, (10000 + 200 - 150) / 5000 = 2.01. A weight of zero gives "0".
            penPriceInput.Text = decimal.Round(curMoney / totalKg, 2).ToString();
        }

        private void printBtn_Click(object sender, EventArgs e) {
            // Printing fetches the print data for the saved bill, so the bill must have an ID. It
            // also needs a supplier name.
            if (Dmo.ID == 0) {
                throw new Exception("请先保存");
            }

            var billData = WeightBillRpc.GetPrintWeightBill(Dmo.ID);

            if (string.IsNullOrEmpty(billData.Supplier_Name)) {
                throw new Exception("缺少供应商信息，打印失败");
            }

            var print = new ClientPrint.GarlaLin("WeightBillPrint.xaml", billData, new DocumentRenderer());
            print.PrintDirect();
            // After printing, the bill is checked on the server, and the local print count and row
            // colour are updated without a full rebind.
            WeightBillRpc.DoCheck(Dmo.ID);

            var item = dmoList.FirstOrDefault(x => x.ID == Dmo.ID);
            if (item != null) {
                item.PrintNumber += 1;

                foreach (DataGridViewRow row in billGrid.Rows) {
                    if ((long)row.Cells["M_ID"].Value == Dmo.ID) {
                        row.DefaultCellStyle.BackColor = ColorTranslator.FromHtml("#CC9999");
                        break;
                    }
                }

                billGrid.Refresh();
            }
        }

        #endregion

        #region 界面布局

        protected override void Dispose(bool disposing) {
            // Clearing the flag lets SyncTask leave its loop after the current sleep.
            mainIsRun = false;
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. enableCheckBox has AutoCheck off so its Click handler controls the
        /// checked state. The two read buttons start disabled, and four text boxes share
        /// penMoneyInput_TextChanged.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            var dataGridViewCellStyle2 = new DataGridViewCellStyle();
            var dataGridViewCellStyle3 = new DataGridViewCellStyle();
            var dataGridViewCellStyle4 = new DataGridViewCellStyle();
            var dataGridViewCellStyle5 = new DataGridViewCellStyle();
            var dataGridViewCellStyle6 = new DataGridViewCellStyle();
            var dataGridViewCellStyle7 = new DataGridViewCellStyle();
            var dataGridViewCellStyle8 = new DataGridViewCellStyle();
            var dataGridViewCellStyle9 = new DataGridViewCellStyle();
            var dataGridViewCellStyle10 = new DataGridViewCellStyle();
            var dataGridViewCellStyle11 = new DataGridViewCellStyle();
            var dataGridViewCellStyle12 = new DataGridViewCellStyle();
            var dataGridViewCellStyle13 = new DataGridViewCellStyle();
            var dataGridViewCellStyle14 = new DataGridViewCellStyle();
            var dataGridViewCellStyle15 = new DataGridViewCellStyle();
            var dataGridViewCellStyle16 = new DataGridViewCellStyle();
            var dataGridViewCellStyle17 = new DataGridViewCellStyle();
            var dataGridViewCellStyle18 = new DataGridViewCellStyle();
            var dataGridViewCellStyle19 = new DataGridViewCellStyle();
            var dataGridViewCellStyle20 = new DataGridViewCellStyle();
            var dataGridViewCellStyle21 = new DataGridViewCellStyle();
            panel1 = new Panel();
            enableCheckBox = new CheckBox();
            weightSet = new Button();
            exitBtn = new Button();
            deleteBtn = new Button();
            printBtn = new Button();
            createBtn = new Button();
            commitBtn = new Button();
            readPiBtn = new Button();
            readMaoBtn = new Button();
            panel2 = new Panel();
            discontInput = new TextBox();
            label9 = new Label();
            jingjianInput = new TextBox();
            label6 = new Label();
            zoneSelect = new UComboBox();
            hogGradeSelect = new UComboBox();
            label2 = new Label();
            label1 = new Label();
            employeeSelect = new UComboBox();
            carSelect = new UComboBox();
            liveVarietiesSelect = new UComboBox();
            purchaseTypeSelect = new UComboBox();
            supplierSelect = new UComboBox();
            testManInput = new TextBox();
            testTimeInput = new UDatePicker();
            weightTimeSelect = new UDatePicker();
            label19 = new Label();
            label20 = new Label();
            label21 = new Label();
            label23 = new Label();
            label24 = new Label();
            label25 = new Label();
            tableLayoutPanel3 = new TableLayoutPanel();
            penMoneyInput = new TextBox();
            remarkInput = new TextBox();
            penPriceInput = new TextBox();
            testCardNumberInput = new TextBox();
            penWeightInput = new TextBox();
            label14 = new Label();
            label13 = new Label();
            label12 = new Label();
            label11 = new Label();
            label10 = new Label();
            label8 = new Label();
            label7 = new Label();
            tableLayoutPanel2 = new TableLayoutPanel();
            panel3 = new Panel();
            farmerSelect = new UComboBox();
            farmerGrid = new DataGridView();
            F_ID = new DataGridViewTextBoxColumn();
            F_WeightBill_ID = new DataGridViewTextBoxColumn();
            F_Farmer_ID = new DataGridViewTextBoxColumn();
            F_Index = new DataGridViewTextBoxColumn();
            F_Farmer_Name = new DataGridViewTextBoxColumn();
            F_Number = new DataGridViewTextBoxColumn();
            F_Weight = new DataGridViewTextBoxColumn();
            label3 = new Label();
            label18 = new Label();
            weightGrid = new DataGridView();
            D_ID = new DataGridViewTextBoxColumn();
            D_WeightBill_ID = new DataGridViewTextBoxColumn();
            D_Index = new DataGridViewTextBoxColumn();
            D_Number = new DataGridViewTextBoxColumn();
            D_MaoWeight = new DataGridViewTextBoxColumn();
            D_PiWeight = new DataGridViewTextBoxColumn();
            D_Weight = new DataGridViewTextBoxColumn();
            panel4 = new Panel();
            houseGird = new DataGridView();
            H_ID = new DataGridViewTextBoxColumn();
            H_WeightBill_ID = new DataGridViewTextBoxColumn();
            H_LiveColonyHouse_ID = new DataGridViewTextBoxColumn();
            H_Index = new DataGridViewTextBoxColumn();
            H_LiveColonyHouse_Name = new DataGridViewTextBoxColumn();
            H_Number = new DataGridViewTextBoxColumn();
            abnormalGrid = new DataGridView();
            S_ID = new DataGridViewTextBoxColumn();
            S_WeightBill_ID = new DataGridViewTextBoxColumn();
            S_Sanction_ID = new DataGridViewTextBoxColumn();
            S_AbnormalItem_ID = new DataGridViewTextBoxColumn();
            S_Index = new DataGridViewTextBoxColumn();
            S_AbnormalItem_Name = new DataGridViewTextBoxColumn();
            S_Number = new DataGridViewTextBoxColumn();
            billGrid = new DataGridView();
            M_ID = new DataGridViewTextBoxColumn();
            M_FinishWeight = new DataGridViewTextBoxColumn();
            M_PrintNumber = new DataGridViewTextBoxColumn();
            M_B3ID = new DataGridViewTextBoxColumn();
            M_Car_Name = new DataGridViewTextBoxColumn();
            M_Supplier_Name = new DataGridViewTextBoxColumn();
            M_Employee_Name = new DataGridViewTextBoxColumn();
            M_PurchaseType_Name = new DataGridViewTextBoxColumn();
            M_Number = new DataGridViewTextBoxColumn();
            M_Weight = new DataGridViewTextBoxColumn();
            M_HouseNames = new DataGridViewTextBoxColumn();
            M_SanctionMoney = new DataGridViewTextBoxColumn();
            M_Remark = new DataGridViewTextBoxColumn();
            label15 = new Label();
            label16 = new Label();
            label17 = new Label();
            panel5 = new Panel();
            weightLabel = new Label();
            weightSerialPort = new SerialPort(components);
            label4 = new Label();
            label5 = new Label();
            queryBtn = new Button();
            qSupplierSelect = new UComboBox();
            qCarSelect = new UComboBox();
            farmerMenu = new ContextMenuStrip(components);
            farmerDelete = new ToolStripMenuItem();
            viewDetailBtn = new Button();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            panel3.SuspendLayout();
            ((ISupportInitialize)farmerGrid).BeginInit();
            ((ISupportInitialize)weightGrid).BeginInit();
            panel4.SuspendLayout();
            ((ISupportInitialize)houseGird).BeginInit();
            ((ISupportInitialize)abnormalGrid).BeginInit();
            ((ISupportInitialize)billGrid).BeginInit();
            panel5.SuspendLayout();
            farmerMenu.SuspendLayout();
            SuspendLayout();
            // panel1
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(enableCheckBox);
            panel1.Controls.Add(weightSet);
            panel1.Controls.Add(exitBtn);
            panel1.Controls.Add(deleteBtn);
            panel1.Controls.Add(printBtn);
            panel1.Controls.Add(createBtn);
            panel1.Controls.Add(commitBtn);
            panel1.Controls.Add(readPiBtn);
            panel1.Controls.Add(readMaoBtn);
            panel1.Location = new Point(12, 12);
            panel1.Name = "panel1";
            panel1.Size = new Size(1252, 95);
            panel1.TabIndex = 1;
            // enableCheckBox
            enableCheckBox.AutoCheck = false;
            enableCheckBox.AutoSize = true;
            enableCheckBox.Font = new Font("宋体", 19F);
            enableCheckBox.Location = new Point(8, 60);
            enableCheckBox.Name = "enableCheckBox";
            enableCheckBox.Size = new Size(135, 30);
            enableCheckBox.TabIndex = 11;
            enableCheckBox.Text = "启用称重";
            enableCheckBox.UseVisualStyleBackColor = true;
            enableCheckBox.Click += enableCheckBox_Click;
            // weightSet
            weightSet.Font = new Font("宋体", 15F);
            weightSet.Location = new Point(1146, 0);
            weightSet.Name = "weightSet";
            weightSet.Size = new Size(101, 59);
            weightSet.TabIndex = 10;
            weightSet.Text = "称设置";
            weightSet.UseVisualStyleBackColor = true;
            weightSet.Click += weightSet_Click;
            // exitBtn
            exitBtn.Font = new Font("宋体", 15F);
            exitBtn.Location = new Point(871, 0);
            exitBtn.Name = "exitBtn";
            exitBtn.Size = new Size(101, 59);
            exitBtn.TabIndex = 4;
            exitBtn.Text = "退出";
            exitBtn.UseVisualStyleBackColor = true;
            exitBtn.Click += exitBtn_Click;
            // deleteBtn
            deleteBtn.Font = new Font("宋体", 15F);
            deleteBtn.Location = new Point(753, 0);
            deleteBtn.Name = "deleteBtn";
            deleteBtn.Size = new Size(101, 59);
            deleteBtn.TabIndex = 5;
            deleteBtn.Text = "删除";
            deleteBtn.UseVisualStyleBackColor = true;
            deleteBtn.Click += deleteBtn_Click;
            // printBtn
            printBtn.Font = new Font("宋体", 15F);
            printBtn.Location = new Point(636, 0);
            printBtn.Name = "printBtn";
            printBtn.Size = new Size(101, 59);
            printBtn.TabIndex = 8;
            printBtn.Text = "打印";
            printBtn.UseVisualStyleBackColor = true;
            printBtn.Click += printBtn_Click;
            // createBtn
            createBtn.Font = new Font("宋体", 15F);
            createBtn.Location = new Point(402, 0);
            createBtn.Name = "createBtn";
            createBtn.Size = new Size(101, 59);
            createBtn.TabIndex = 3;
            createBtn.Text = "新建";
            createBtn.UseVisualStyleBackColor = true;
            createBtn.Click += createBtn_Click;
            // commitBtn
            commitBtn.Font = new Font("宋体", 15F);
            commitBtn.Location = new Point(519, 0);
            commitBtn.Name = "commitBtn";
            commitBtn.Size = new Size(101, 59);
            commitBtn.TabIndex = 3;
            commitBtn.Text = "保存";
            commitBtn.UseVisualStyleBackColor = true;
            commitBtn.Click += commitBtn_Click;
            // readPiBtn
            readPiBtn.Enabled = false;
            readPiBtn.Font = new Font("宋体", 15F);
            readPiBtn.Location = new Point(286, 0);
            readPiBtn.Name = "readPiBtn";
            readPiBtn.Size = new Size(101, 59);
            readPiBtn.TabIndex = 2;
            readPiBtn.Text = "读取皮重";
            readPiBtn.UseVisualStyleBackColor = true;
            readPiBtn.Click += readPiBtn_Click;
            // readMaoBtn
            readMaoBtn.Enabled = false;
            readMaoBtn.Font = new Font("宋体", 15F);
            readMaoBtn.Location = new Point(169, 0);
            readMaoBtn.Name = "readMaoBtn";
            readMaoBtn.Size = new Size(101, 59);
            readMaoBtn.TabIndex = 1;
            readMaoBtn.Text = "读取毛重";
            readMaoBtn.UseVisualStyleBackColor = true;
            readMaoBtn.Click += readMaoBtn_Click;
            // panel2
            panel2.BorderStyle = BorderStyle.FixedSingle;
            panel2.Controls.Add(discontInput);
            panel2.Controls.Add(label9);
            panel2.Controls.Add(jingjianInput);
            panel2.Controls.Add(label6);
            panel2.Controls.Add(zoneSelect);
            panel2.Controls.Add(hogGradeSelect);
            panel2.Controls.Add(label2);
            panel2.Controls.Add(label1);
            panel2.Controls.Add(employeeSelect);
            panel2.Controls.Add(carSelect);
            panel2.Controls.Add(liveVarietiesSelect);
            panel2.Controls.Add(purchaseTypeSelect);
            panel2.Controls.Add(supplierSelect);
            panel2.Controls.Add(testManInput);
            panel2.Controls.Add(testTimeInput);
            panel2.Controls.Add(weightTimeSelect);
            panel2.Controls.Add(label19);
            panel2.Controls.Add(label20);
            panel2.Controls.Add(label21);
            panel2.Controls.Add(label23);
            panel2.Controls.Add(label24);
            panel2.Controls.Add(label25);
            panel2.Controls.Add(tableLayoutPanel3);
            panel2.Controls.Add(penMoneyInput);
            panel2.Controls.Add(remarkInput);
            panel2.Controls.Add(penPriceInput);
            panel2.Controls.Add(testCardNumberInput);
            panel2.Controls.Add(penWeightInput);
            panel2.Controls.Add(label14);
            panel2.Controls.Add(label13);
            panel2.Controls.Add(label12);
            panel2.Controls.Add(label11);
            panel2.Controls.Add(label10);
            panel2.Controls.Add(label8);
            panel2.Controls.Add(label7);
            panel2.Controls.Add(tableLayoutPanel2);
            panel2.Location = new Point(13, 115);
            panel2.Name = "panel2";
            panel2.Size = new Size(1251, 170);
            panel2.TabIndex = 2;
            // discontInput
            discontInput.Font = new Font("宋体", 14F);
            discontInput.Location = new Point(599, 49);
            discontInput.Name = "discontInput";
            discontInput.Size = new Size(135, 29);
            discontInput.TabIndex = 41;
            discontInput.TextChanged += penMoneyInput_TextChanged;
            // label9
            label9.AutoSize = true;
            label9.Font = new Font("宋体", 14F);
            label9.Location = new Point(501, 55);
            label9.Name = "label9";
            label9.Size = new Size(85, 19);
            label9.TabIndex = 40;
            label9.Text = "猪场扣款";
            // jingjianInput
            jingjianInput.Font = new Font("宋体", 14F);
            jingjianInput.Location = new Point(599, 9);
            jingjianInput.Name = "jingjianInput";
            jingjianInput.Size = new Size(135, 29);
            jingjianInput.TabIndex = 39;
            jingjianInput.TextChanged += penMoneyInput_TextChanged;
            // label6
            label6.AutoSize = true;
            label6.Font = new Font("宋体", 14F);
            label6.Location = new Point(501, 15);
            label6.Name = "label6";
            label6.Size = new Size(66, 19);
            label6.TabIndex = 38;
            label6.Text = "经检费";
            // zoneSelect
            zoneSelect.CodeArgs = null;
            zoneSelect.DrawMode = DrawMode.OwnerDrawFixed;
            zoneSelect.EnableTopItem = true;
            zoneSelect.Font = new Font("宋体", 14F);
            zoneSelect.FormattingEnabled = true;
            zoneSelect.Location = new Point(348, 129);
            zoneSelect.Name = "zoneSelect";
            zoneSelect.Range = 10;
            zoneSelect.Size = new Size(135, 30);
            zoneSelect.TabIndex = 37;
            // hogGradeSelect
            hogGradeSelect.CodeArgs = null;
            hogGradeSelect.DrawMode = DrawMode.OwnerDrawFixed;
            hogGradeSelect.EnableTopItem = true;
            hogGradeSelect.Font = new Font("宋体", 14F);
            hogGradeSelect.FormattingEnabled = true;
            hogGradeSelect.Location = new Point(103, 129);
            hogGradeSelect.Name = "hogGradeSelect";
            hogGradeSelect.Range = 10;
            hogGradeSelect.Size = new Size(135, 30);
            hogGradeSelect.TabIndex = 36;
            // label2
            label2.AutoSize = true;
            label2.Font = new Font("宋体", 14F);
            label2.Location = new Point(251, 135);
            label2.Name = "label2";
            label2.Size = new Size(47, 19);
            label2.TabIndex = 35;
            label2.Text = "地区";
            // label1
            label1.AutoSize = true;
            label1.Font = new Font("宋体", 14F);
            label1.Location = new Point(6, 135);
            label1.Name = "label1";
            label1.Size = new Size(85, 19);
            label1.TabIndex = 34;
            label1.Text = "毛猪等级";
            // employeeSelect
            employeeSelect.CodeArgs = null;
            employeeSelect.DrawMode = DrawMode.OwnerDrawFixed;
            employeeSelect.EnableTopItem = true;
            employeeSelect.Font = new Font("宋体", 14F);
            employeeSelect.FormattingEnabled = true;
            employeeSelect.Location = new Point(348, 88);
            employeeSelect.Name = "employeeSelect";
            employeeSelect.Range = 10;
            employeeSelect.Size = new Size(135, 30);
            employeeSelect.TabIndex = 33;
            // carSelect
            carSelect.CodeArgs = null;
            carSelect.DrawMode = DrawMode.OwnerDrawFixed;
            carSelect.EnableTopItem = true;
            carSelect.Font = new Font("宋体", 14F);
            carSelect.FormattingEnabled = true;
            carSelect.Location = new Point(348, 49);
            carSelect.Name = "carSelect";
            carSelect.Range = 10;
            carSelect.Size = new Size(135, 30);
            carSelect.TabIndex = 32;
            // liveVarietiesSelect
            liveVarietiesSelect.CodeArgs = null;
            liveVarietiesSelect.DrawMode = DrawMode.OwnerDrawFixed;
            liveVarietiesSelect.EnableTopItem = true;
            liveVarietiesSelect.Font = new Font("宋体", 14F);
            liveVarietiesSelect.FormattingEnabled = true;
            liveVarietiesSelect.Location = new Point(103, 88);
            liveVarietiesSelect.Name = "liveVarietiesSelect";
            liveVarietiesSelect.Range = 10;
            liveVarietiesSelect.Size = new Size(135, 30);
            liveVarietiesSelect.TabIndex = 31;
            // purchaseTypeSelect
            purchaseTypeSelect.CodeArgs = null;
            purchaseTypeSelect.DrawMode = DrawMode.OwnerDrawFixed;
            purchaseTypeSelect.EnableTopItem = true;
            purchaseTypeSelect.Font = new Font("宋体", 14F);
            purchaseTypeSelect.FormattingEnabled = true;
            purchaseTypeSelect.Location = new Point(348, 8);
            purchaseTypeSelect.Name = "purchaseTypeSelect";
            purchaseTypeSelect.Range = 10;
            purchaseTypeSelect.Size = new Size(135, 30);
            purchaseTypeSelect.TabIndex = 30;
            // supplierSelect
            supplierSelect.CodeArgs = null;
            supplierSelect.DrawMode = DrawMode.OwnerDrawFixed;
            supplierSelect.EnableTopItem = true;
            supplierSelect.Font = new Font("宋体", 14F);
            supplierSelect.FormattingEnabled = true;
            supplierSelect.Location = new Point(103, 8);
            supplierSelect.Name = "supplierSelect";
            supplierSelect.Range = 10;
            supplierSelect.Size = new Size(135, 30);
            supplierSelect.TabIndex = 29;
            // testManInput
            testManInput.Font = new Font("宋体", 14F);
            testManInput.Location = new Point(1100, 90);
            testManInput.Name = "testManInput";
            testManInput.Size = new Size(135, 29);
            testManInput.TabIndex = 28;
            // testTimeInput
            testTimeInput.BackColor = Color.White;
            testTimeInput.BorderStyle = BorderStyle.FixedSingle;
            testTimeInput.Date = new DateTime(2017, 9, 8, 0, 0, 0, 0);
            testTimeInput.Font = new Font("宋体", 15F);
            testTimeInput.Location = new Point(1100, 51);
            testTimeInput.Name = "testTimeInput";
            testTimeInput.Size = new Size(135, 30);
            testTimeInput.TabIndex = 27;
            testTimeInput.Text = "2017/09/08";
            testTimeInput.TextAlign = ContentAlignment.MiddleLeft;
            testTimeInput.Type = DateTimeType.Date;
            // weightTimeSelect
            weightTimeSelect.BackColor = Color.White;
            weightTimeSelect.BorderStyle = BorderStyle.FixedSingle;
            weightTimeSelect.Date = new DateTime(2017, 9, 8, 16, 38, 45, 0);
            weightTimeSelect.Font = new Font("宋体", 9F);
            weightTimeSelect.Location = new Point(103, 49);
            weightTimeSelect.Name = "weightTimeSelect";
            weightTimeSelect.Size = new Size(135, 30);
            weightTimeSelect.TabIndex = 26;
            weightTimeSelect.Text = "2017/09/08 16:38:45";
            weightTimeSelect.TextAlign = ContentAlignment.MiddleLeft;
            weightTimeSelect.Type = DateTimeType.DateTime;
            // label19
            label19.AutoSize = true;
            label19.Font = new Font("宋体", 14F);
            label19.Location = new Point(251, 94);
            label19.Name = "label19";
            label19.Size = new Size(66, 19);
            label19.TabIndex = 24;
            label19.Text = "业务员";
            // label20
            label20.AutoSize = true;
            label20.Font = new Font("宋体", 14F);
            label20.Location = new Point(251, 55);
            label20.Name = "label20";
            label20.Size = new Size(47, 19);
            label20.TabIndex = 23;
            label20.Text = "车辆";
            // label21
            label21.AutoSize = true;
            label21.Font = new Font("宋体", 14F);
            label21.Location = new Point(251, 15);
            label21.Name = "label21";
            label21.Size = new Size(85, 19);
            label21.TabIndex = 22;
            label21.Text = "收购类型";
            // label23
            label23.AutoSize = true;
            label23.Font = new Font("宋体", 14F);
            label23.Location = new Point(6, 94);
            label23.Name = "label23";
            label23.Size = new Size(85, 19);
            label23.TabIndex = 20;
            label23.Text = "生猪品种";
            // label24
            label24.AutoSize = true;
            label24.Font = new Font("宋体", 14F);
            label24.Location = new Point(6, 15);
            label24.Name = "label24";
            label24.Size = new Size(66, 19);
            label24.TabIndex = 19;
            label24.Text = "供应商";
            // label25
            label25.AutoSize = true;
            label25.Font = new Font("宋体", 14F);
            label25.Location = new Point(6, 55);
            label25.Name = "label25";
            label25.Size = new Size(85, 19);
            label25.TabIndex = 17;
            label25.Text = "过磅时间";
            // tableLayoutPanel3
            tableLayoutPanel3.ColumnCount = 4;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tableLayoutPanel3.Location = new Point(3, 3);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 4;
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel3.Size = new Size(492, 162);
            tableLayoutPanel3.TabIndex = 18;
            // penMoneyInput
            penMoneyInput.Font = new Font("宋体", 14F);
            penMoneyInput.Location = new Point(854, 89);
            penMoneyInput.Name = "penMoneyInput";
            penMoneyInput.Size = new Size(135, 29);
            penMoneyInput.TabIndex = 15;
            penMoneyInput.TextChanged += penMoneyInput_TextChanged;
            // remarkInput
            remarkInput.Font = new Font("宋体", 14F);
            remarkInput.Location = new Point(854, 130);
            remarkInput.Name = "remarkInput";
            remarkInput.Size = new Size(381, 29);
            remarkInput.TabIndex = 14;
            // penPriceInput
            penPriceInput.Font = new Font("宋体", 14F);
            penPriceInput.Location = new Point(854, 50);
            penPriceInput.Name = "penPriceInput";
            penPriceInput.ReadOnly = true;
            penPriceInput.Size = new Size(135, 29);
            penPriceInput.TabIndex = 12;
            // testCardNumberInput
            testCardNumberInput.Font = new Font("宋体", 14F);
            testCardNumberInput.Location = new Point(1100, 9);
            testCardNumberInput.Name = "testCardNumberInput";
            testCardNumberInput.Size = new Size(135, 29);
            testCardNumberInput.TabIndex = 11;
            // penWeightInput
            penWeightInput.Font = new Font("宋体", 14F);
            penWeightInput.Location = new Point(854, 9);
            penWeightInput.Name = "penWeightInput";
            penWeightInput.Size = new Size(135, 29);
            penWeightInput.TabIndex = 0;
            penWeightInput.TextChanged += penMoneyInput_TextChanged;
            // label14
            label14.AutoSize = true;
            label14.Font = new Font("宋体", 14F);
            label14.Location = new Point(1002, 94);
            label14.Name = "label14";
            label14.Size = new Size(66, 19);
            label14.TabIndex = 7;
            label14.Text = "动检人";
            // label13
            label13.AutoSize = true;
            label13.Font = new Font("宋体", 14F);
            label13.Location = new Point(1002, 55);
            label13.Name = "label13";
            label13.Size = new Size(85, 19);
            label13.TabIndex = 6;
            label13.Text = "动检日期";
            // label12
            label12.AutoSize = true;
            label12.Font = new Font("宋体", 14F);
            label12.Location = new Point(1002, 15);
            label12.Name = "label12";
            label12.Size = new Size(85, 19);
            label12.TabIndex = 5;
            label12.Text = "动检证号";
            // label11
            label11.AutoSize = true;
            label11.Font = new Font("宋体", 14F);
            label11.Location = new Point(757, 136);
            label11.Name = "label11";
            label11.Size = new Size(47, 19);
            label11.TabIndex = 4;
            label11.Text = "摘要";
            // label10
            label10.AutoSize = true;
            label10.Font = new Font("宋体", 14F);
            label10.Location = new Point(757, 94);
            label10.Name = "label10";
            label10.Size = new Size(85, 19);
            label10.TabIndex = 3;
            label10.Text = "棚前金额";
            // label8
            label8.AutoSize = true;
            label8.Font = new Font("宋体", 14F);
            label8.Location = new Point(757, 15);
            label8.Name = "label8";
            label8.Size = new Size(85, 19);
            label8.TabIndex = 2;
            label8.Text = "棚前重量";
            // label7
            label7.AutoSize = true;
            label7.Font = new Font("宋体", 14F);
            label7.Location = new Point(757, 55);
            label7.Name = "label7";
            label7.Size = new Size(85, 19);
            label7.TabIndex = 1;
            label7.Text = "棚前单价";
            // tableLayoutPanel2
            tableLayoutPanel2.ColumnCount = 4;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
            tableLayoutPanel2.Location = new Point(754, 3);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 4;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            tableLayoutPanel2.Size = new Size(492, 162);
            tableLayoutPanel2.TabIndex = 1;
            // panel3
            panel3.BorderStyle = BorderStyle.FixedSingle;
            panel3.Controls.Add(farmerSelect);
            panel3.Controls.Add(farmerGrid);
            panel3.Controls.Add(label3);
            panel3.Controls.Add(label18);
            panel3.Controls.Add(weightGrid);
            panel3.Location = new Point(12, 318);
            panel3.Name = "panel3";
            panel3.Size = new Size(402, 238);
            panel3.TabIndex = 3;
            // farmerSelect
            farmerSelect.CodeArgs = null;
            farmerSelect.DrawMode = DrawMode.OwnerDrawFixed;
            farmerSelect.EnableTopItem = true;
            farmerSelect.Font = new Font("宋体", 12F);
            farmerSelect.FormattingEnabled = true;
            farmerSelect.Location = new Point(202, 93);
            farmerSelect.Name = "farmerSelect";
            farmerSelect.Range = 10;
            farmerSelect.Size = new Size(135, 27);
            farmerSelect.TabIndex = 38;
            farmerSelect.SelectedIndexChanged += farmerSelect_SelectedIndexChanged;
            // farmerGrid
            farmerGrid.AllowUserToAddRows = false;
            farmerGrid.AllowUserToDeleteRows = false;
            farmerGrid.AllowUserToResizeColumns = false;
            farmerGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = Color.FromArgb(235, 235, 235);
            farmerGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            farmerGrid.BackgroundColor = Color.White;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("宋体", 12F);
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            farmerGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            farmerGrid.ColumnHeadersHeight = 24;
            farmerGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            farmerGrid.Columns.AddRange(new DataGridViewColumn[] {
                F_ID, F_WeightBill_ID, F_Farmer_ID, F_Index, F_Farmer_Name, F_Number, F_Weight
            });
            farmerGrid.Location = new Point(0, 124);
            farmerGrid.MultiSelect = false;
            farmerGrid.Name = "farmerGrid";
            farmerGrid.RowHeadersVisible = false;
            dataGridViewCellStyle3.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle3.SelectionBackColor = Color.FromArgb(66, 163, 218);
            farmerGrid.RowsDefaultCellStyle = dataGridViewCellStyle3;
            farmerGrid.RowTemplate.Height = 23;
            farmerGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            farmerGrid.Size = new Size(400, 112);
            farmerGrid.TabIndex = 8;
            farmerGrid.CellMouseDown += farmerGrid_CellMouseDown;
            // F_ID
            F_ID.DataPropertyName = "ID";
            F_ID.HeaderText = "ID";
            F_ID.Name = "F_ID";
            F_ID.Visible = false;
            // F_WeightBill_ID
            F_WeightBill_ID.DataPropertyName = "WeightBill_ID";
            F_WeightBill_ID.HeaderText = "WeightBill_ID";
            F_WeightBill_ID.Name = "F_WeightBill_ID";
            F_WeightBill_ID.Visible = false;
            // F_Farmer_ID
            F_Farmer_ID.DataPropertyName = "Farmer_ID";
            F_Farmer_ID.HeaderText = "Farmer_ID";
            F_Farmer_ID.Name = "F_Farmer_ID";
            F_Farmer_ID.Visible = false;
            // F_Index
            F_Index.DataPropertyName = "Index";
            F_Index.HeaderText = "序号";
            F_Index.Name = "F_Index";
            F_Index.ReadOnly = true;
            F_Index.Width = 80;
            // F_Farmer_Name
            F_Farmer_Name.DataPropertyName = "Farmer_Name";
            F_Farmer_Name.HeaderText = "养殖户";
            F_Farmer_Name.Name = "F_Farmer_Name";
            F_Farmer_Name.ReadOnly = true;
            F_Farmer_Name.Width = 120;
            // F_Number
            F_Number.DataPropertyName = "Number";
            F_Number.HeaderText = "头数";
            F_Number.Name = "F_Number";
            F_Number.Width = 80;
            // F_Weight
            F_Weight.DataPropertyName = "Weight";
            dataGridViewCellStyle4.Format = "#0.######";
            F_Weight.DefaultCellStyle = dataGridViewCellStyle4;
            F_Weight.HeaderText = "重量";
            F_Weight.Name = "F_Weight";
            // label3
            label3.AutoSize = true;
            label3.Font = new Font("宋体", 15F);
            label3.Location = new Point(115, 96);
            label3.Name = "label3";
            label3.Size = new Size(89, 20);
            label3.TabIndex = 9;
            label3.Text = "养殖户：";
            // label18
            label18.AutoSize = true;
            label18.Font = new Font("宋体", 15F);
            label18.ForeColor = Color.Red;
            label18.Location = new Point(-4, 96);
            label18.Name = "label18";
            label18.Size = new Size(109, 20);
            label18.TabIndex = 7;
            label18.Text = "养殖户信息";
            // weightGrid
            weightGrid.AllowUserToAddRows = false;
            weightGrid.AllowUserToDeleteRows = false;
            weightGrid.AllowUserToResizeColumns = false;
            weightGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle5.BackColor = Color.FromArgb(235, 235, 235);
            weightGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
            weightGrid.BackgroundColor = Color.White;
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = SystemColors.Control;
            dataGridViewCellStyle6.Font = new Font("宋体", 12F);
            dataGridViewCellStyle6.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = DataGridViewTriState.True;
            weightGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            weightGrid.ColumnHeadersHeight = 24;
            weightGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            weightGrid.Columns.AddRange(new DataGridViewColumn[] {
                D_ID, D_WeightBill_ID, D_Index, D_Number, D_MaoWeight, D_PiWeight, D_Weight
            });
            weightGrid.Location = new Point(0, 0);
            weightGrid.MultiSelect = false;
            weightGrid.Name = "weightGrid";
            weightGrid.RowHeadersVisible = false;
            dataGridViewCellStyle7.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle7.SelectionBackColor = Color.FromArgb(66, 163, 218);
            weightGrid.RowsDefaultCellStyle = dataGridViewCellStyle7;
            weightGrid.RowTemplate.Height = 23;
            weightGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            weightGrid.Size = new Size(400, 90);
            weightGrid.TabIndex = 0;
            // D_ID
            D_ID.DataPropertyName = "ID";
            D_ID.HeaderText = "ID";
            D_ID.Name = "D_ID";
            D_ID.Visible = false;
            // D_WeightBill_ID
            D_WeightBill_ID.DataPropertyName = "WeightBill_ID";
            D_WeightBill_ID.HeaderText = "WeightBill_ID";
            D_WeightBill_ID.Name = "D_WeightBill_ID";
            D_WeightBill_ID.Visible = false;
            // D_Index
            D_Index.DataPropertyName = "Index";
            D_Index.HeaderText = "序号";
            D_Index.Name = "D_Index";
            D_Index.ReadOnly = true;
            D_Index.Width = 55;
            // D_Number
            D_Number.DataPropertyName = "Number";
            D_Number.HeaderText = "头数";
            D_Number.Name = "D_Number";
            D_Number.Width = 75;
            // D_MaoWeight
            D_MaoWeight.DataPropertyName = "MaoWeight";
            dataGridViewCellStyle8.Format = "#0.######";
            D_MaoWeight.DefaultCellStyle = dataGridViewCellStyle8;
            D_MaoWeight.HeaderText = "毛重";
            D_MaoWeight.Name = "D_MaoWeight";
            D_MaoWeight.ReadOnly = true;
            D_MaoWeight.Width = 88;
            // D_PiWeight
            D_PiWeight.DataPropertyName = "PiWeight";
            dataGridViewCellStyle9.Format = "#0.######";
            D_PiWeight.DefaultCellStyle = dataGridViewCellStyle9;
            D_PiWeight.HeaderText = "皮重";
            D_PiWeight.Name = "D_PiWeight";
            D_PiWeight.ReadOnly = true;
            D_PiWeight.Width = 88;
            // D_Weight
            D_Weight.DataPropertyName = "Weight";
            dataGridViewCellStyle10.Format = "#0.######";
            D_Weight.DefaultCellStyle = dataGridViewCellStyle10;
            D_Weight.HeaderText = "重量";
            D_Weight.Name = "D_Weight";
            D_Weight.ReadOnly = true;
            D_Weight.Width = 88;
            // panel4
            panel4.BorderStyle = BorderStyle.FixedSingle;
            panel4.Controls.Add(houseGird);
            panel4.Location = new Point(438, 318);
            panel4.Name = "panel4";
            panel4.Size = new Size(402, 237);
            panel4.TabIndex = 3;
            // houseGird
            houseGird.AllowUserToAddRows = false;
            houseGird.AllowUserToDeleteRows = false;
            houseGird.AllowUserToResizeColumns = false;
            houseGird.AllowUserToResizeRows = false;
            dataGridViewCellStyle11.BackColor = Color.FromArgb(235, 235, 235);
            houseGird.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle11;
            houseGird.BackgroundColor = Color.White;
            dataGridViewCellStyle12.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle12.BackColor = SystemColors.Control;
            dataGridViewCellStyle12.Font = new Font("宋体", 12F);
            dataGridViewCellStyle12.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle12.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle12.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle12.WrapMode = DataGridViewTriState.True;
            houseGird.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle12;
            houseGird.ColumnHeadersHeight = 24;
            houseGird.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            houseGird.Columns.AddRange(new DataGridViewColumn[] {
                H_ID, H_WeightBill_ID, H_LiveColonyHouse_ID, H_Index, H_LiveColonyHouse_Name, H_Number
            });
            houseGird.Location = new Point(0, 0);
            houseGird.MultiSelect = false;
            houseGird.Name = "houseGird";
            houseGird.RowHeadersVisible = false;
            dataGridViewCellStyle13.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle13.SelectionBackColor = Color.FromArgb(66, 163, 218);
            houseGird.RowsDefaultCellStyle = dataGridViewCellStyle13;
            houseGird.RowTemplate.Height = 23;
            houseGird.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            houseGird.Size = new Size(400, 90);
            houseGird.TabIndex = 1;
            // H_ID
            H_ID.DataPropertyName = "ID";
            H_ID.HeaderText = "ID";
            H_ID.Name = "H_ID";
            H_ID.Visible = false;
            // H_WeightBill_ID
            H_WeightBill_ID.DataPropertyName = "WeightBill_ID";
            H_WeightBill_ID.HeaderText = "WeightBill_ID";
            H_WeightBill_ID.Name = "H_WeightBill_ID";
            H_WeightBill_ID.Visible = false;
            // H_LiveColonyHouse_ID
            H_LiveColonyHouse_ID.DataPropertyName = "LiveColonyHouse_ID";
            H_LiveColonyHouse_ID.HeaderText = "LiveColonyHouse_ID";
            H_LiveColonyHouse_ID.Name = "H_LiveColonyHouse_ID";
            H_LiveColonyHouse_ID.Visible = false;
            // H_Index
            H_Index.DataPropertyName = "Index";
            H_Index.HeaderText = "序号";
            H_Index.Name = "H_Index";
            H_Index.ReadOnly = true;
            H_Index.Width = 80;
            // H_LiveColonyHouse_Name
            H_LiveColonyHouse_Name.DataPropertyName = "LiveColonyHouse_Name";
            H_LiveColonyHouse_Name.HeaderText = "圈舍";
            H_LiveColonyHouse_Name.Name = "H_LiveColonyHouse_Name";
            H_LiveColonyHouse_Name.ReadOnly = true;
            H_LiveColonyHouse_Name.Width = 150;
            // H_Number
            H_Number.DataPropertyName = "Number";
            H_Number.HeaderText = "入圈头数";
            H_Number.Name = "H_Number";
            H_Number.Width = 130;
            // abnormalGrid
            abnormalGrid.AllowUserToAddRows = false;
            abnormalGrid.AllowUserToDeleteRows = false;
            abnormalGrid.AllowUserToResizeColumns = false;
            abnormalGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle14.BackColor = Color.FromArgb(235, 235, 235);
            abnormalGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle14;
            abnormalGrid.BackgroundColor = Color.White;
            dataGridViewCellStyle15.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle15.BackColor = SystemColors.Control;
            dataGridViewCellStyle15.Font = new Font("宋体", 12F);
            dataGridViewCellStyle15.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle15.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle15.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle15.WrapMode = DataGridViewTriState.True;
            abnormalGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle15;
            abnormalGrid.ColumnHeadersHeight = 24;
            abnormalGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            abnormalGrid.Columns.AddRange(new DataGridViewColumn[] {
                S_ID, S_WeightBill_ID, S_Sanction_ID, S_AbnormalItem_ID, S_Index, S_AbnormalItem_Name, S_Number
            });
            abnormalGrid.Location = new Point(862, 318);
            abnormalGrid.MultiSelect = false;
            abnormalGrid.Name = "abnormalGrid";
            abnormalGrid.RowHeadersVisible = false;
            dataGridViewCellStyle16.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle16.SelectionBackColor = Color.FromArgb(66, 163, 218);
            abnormalGrid.RowsDefaultCellStyle = dataGridViewCellStyle16;
            abnormalGrid.RowTemplate.Height = 23;
            abnormalGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            abnormalGrid.Size = new Size(400, 237);
            abnormalGrid.TabIndex = 1;
            // S_ID
            S_ID.DataPropertyName = "ID";
            S_ID.HeaderText = "ID";
            S_ID.Name = "S_ID";
            S_ID.Visible = false;
            // S_WeightBill_ID
            S_WeightBill_ID.DataPropertyName = "WeightBill_ID";
            S_WeightBill_ID.HeaderText = "WeightBill_ID";
            S_WeightBill_ID.Name = "S_WeightBill_ID";
            S_WeightBill_ID.Visible = false;
            // S_Sanction_ID
            S_Sanction_ID.DataPropertyName = "Sanction_ID";
            S_Sanction_ID.HeaderText = "Sanction_ID";
            S_Sanction_ID.Name = "S_Sanction_ID";
            S_Sanction_ID.Visible = false;
            // S_AbnormalItem_ID
            S_AbnormalItem_ID.HeaderText = "AbnormalItem_ID";
            S_AbnormalItem_ID.Name = "S_AbnormalItem_ID";
            S_AbnormalItem_ID.Visible = false;
            // S_Index
            S_Index.DataPropertyName = "Index";
            S_Index.HeaderText = "序号";
            S_Index.Name = "S_Index";
            S_Index.ReadOnly = true;
            S_Index.Width = 80;
            // S_AbnormalItem_Name
            S_AbnormalItem_Name.DataPropertyName = "AbnormalItem_Name";
            S_AbnormalItem_Name.HeaderText = "异常项目";
            S_AbnormalItem_Name.Name = "S_AbnormalItem_Name";
            S_AbnormalItem_Name.ReadOnly = true;
            S_AbnormalItem_Name.Width = 150;
            // S_Number
            S_Number.DataPropertyName = "Number";
            S_Number.HeaderText = "头数";
            S_Number.Name = "S_Number";
            S_Number.Width = 130;
            // billGrid
            billGrid.AllowUserToAddRows = false;
            billGrid.AllowUserToDeleteRows = false;
            billGrid.AllowUserToResizeColumns = false;
            billGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle17.BackColor = Color.FromArgb(235, 235, 235);
            billGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle17;
            billGrid.BackgroundColor = Color.White;
            dataGridViewCellStyle18.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle18.BackColor = SystemColors.Control;
            dataGridViewCellStyle18.Font = new Font("宋体", 12F);
            dataGridViewCellStyle18.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle18.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle18.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle18.WrapMode = DataGridViewTriState.True;
            billGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle18;
            billGrid.ColumnHeadersHeight = 24;
            billGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            billGrid.Columns.AddRange(new DataGridViewColumn[] {
                M_ID, M_FinishWeight, M_PrintNumber, M_B3ID, M_Car_Name, M_Supplier_Name, M_Employee_Name,
                M_PurchaseType_Name, M_Number, M_Weight, M_HouseNames, M_SanctionMoney, M_Remark
            });
            billGrid.Location = new Point(12, 595);
            billGrid.MultiSelect = false;
            billGrid.Name = "billGrid";
            billGrid.ReadOnly = true;
            billGrid.RowHeadersVisible = false;
            dataGridViewCellStyle19.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Point, 134);
            dataGridViewCellStyle19.SelectionBackColor = Color.FromArgb(66, 163, 218);
            billGrid.RowsDefaultCellStyle = dataGridViewCellStyle19;
            billGrid.RowTemplate.Height = 23;
            billGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            billGrid.Size = new Size(1250, 230);
            billGrid.TabIndex = 0;
            billGrid.CellDoubleClick += billGrid_CellDoubleClick;
            // M_ID
            M_ID.DataPropertyName = "ID";
            M_ID.HeaderText = "ID";
            M_ID.Name = "M_ID";
            M_ID.ReadOnly = true;
            M_ID.Visible = false;
            // M_FinishWeight
            M_FinishWeight.DataPropertyName = "FinishWeight";
            M_FinishWeight.HeaderText = "FinishWeight";
            M_FinishWeight.Name = "M_FinishWeight";
            M_FinishWeight.ReadOnly = true;
            M_FinishWeight.Visible = false;
            // M_PrintNumber
            M_PrintNumber.DataPropertyName = "PrintNumber";
            M_PrintNumber.HeaderText = "PrintNumber";
            M_PrintNumber.Name = "M_PrintNumber";
            M_PrintNumber.ReadOnly = true;
            M_PrintNumber.Visible = false;
            // M_B3ID
            M_B3ID.DataPropertyName = "B3ID";
            M_B3ID.HeaderText = "过磅单号";
            M_B3ID.Name = "M_B3ID";
            M_B3ID.ReadOnly = true;
            // M_Car_Name
            M_Car_Name.DataPropertyName = "Car_Name";
            M_Car_Name.HeaderText = "车辆";
            M_Car_Name.Name = "M_Car_Name";
            M_Car_Name.ReadOnly = true;
            M_Car_Name.Width = 120;
            // M_Supplier_Name
            M_Supplier_Name.DataPropertyName = "Supplier_Name";
            M_Supplier_Name.HeaderText = "供应商";
            M_Supplier_Name.Name = "M_Supplier_Name";
            M_Supplier_Name.ReadOnly = true;
            M_Supplier_Name.Width = 120;
            // M_Employee_Name
            M_Employee_Name.DataPropertyName = "Employee_Name";
            M_Employee_Name.HeaderText = "业务员";
            M_Employee_Name.Name = "M_Employee_Name";
            M_Employee_Name.ReadOnly = true;
            M_Employee_Name.Width = 110;
            // M_PurchaseType_Name
            M_PurchaseType_Name.DataPropertyName = "PurchaseType_Name";
            M_PurchaseType_Name.HeaderText = "收购类型";
            M_PurchaseType_Name.Name = "M_PurchaseType_Name";
            M_PurchaseType_Name.ReadOnly = true;
            M_PurchaseType_Name.Width = 110;
            // M_Number
            M_Number.DataPropertyName = "Number";
            M_Number.HeaderText = "收购头数";
            M_Number.Name = "M_Number";
            M_Number.ReadOnly = true;
            M_Number.Width = 110;
            // M_Weight
            M_Weight.DataPropertyName = "Weight";
            dataGridViewCellStyle20.Format = "#0.######";
            M_Weight.DefaultCellStyle = dataGridViewCellStyle20;
            M_Weight.HeaderText = "收购重量";
            M_Weight.Name = "M_Weight";
            M_Weight.ReadOnly = true;
            M_Weight.Width = 120;
            // M_HouseNames
            M_HouseNames.DataPropertyName = "HouseNames";
            M_HouseNames.HeaderText = "圈舍";
            M_HouseNames.Name = "M_HouseNames";
            M_HouseNames.ReadOnly = true;
            M_HouseNames.Width = 180;
            // M_SanctionMoney
            M_SanctionMoney.DataPropertyName = "SanctionMoney";
            dataGridViewCellStyle21.Format = "#0.######";
            M_SanctionMoney.DefaultCellStyle = dataGridViewCellStyle21;
            M_SanctionMoney.HeaderText = "异常明细";
            M_SanctionMoney.Name = "M_SanctionMoney";
            M_SanctionMoney.ReadOnly = true;
            // M_Remark
            M_Remark.DataPropertyName = "Remark";
            M_Remark.HeaderText = "摘要";
            M_Remark.Name = "M_Remark";
            M_Remark.ReadOnly = true;
            M_Remark.Width = 130;
            // label15
            label15.AutoSize = true;
            label15.Font = new Font("宋体", 15F);
            label15.ForeColor = Color.Red;
            label15.Location = new Point(9, 297);
            label15.Name = "label15";
            label15.Size = new Size(89, 20);
            label15.TabIndex = 6;
            label15.Text = "过磅记录";
            // label16
            label16.AutoSize = true;
            label16.Font = new Font("宋体", 15F);
            label16.ForeColor = Color.Red;
            label16.Location = new Point(434, 297);
            label16.Name = "label16";
            label16.Size = new Size(89, 20);
            label16.TabIndex = 7;
            label16.Text = "入圈信息";
            // label17
            label17.AutoSize = true;
            label17.Font = new Font("宋体", 15F);
            label17.ForeColor = Color.Red;
            label17.Location = new Point(858, 297);
            label17.Name = "label17";
            label17.Size = new Size(89, 20);
            label17.TabIndex = 8;
            label17.Text = "异常明细";
            // panel5
            panel5.BackColor = Color.Black;
            panel5.Controls.Add(weightLabel);
            panel5.Location = new Point(13, 13);
            panel5.Name = "panel5";
            panel5.Size = new Size(156, 59);
            panel5.TabIndex = 11;
            // weightLabel
            weightLabel.AutoSize = true;
            weightLabel.Font = new Font("宋体", 22F, FontStyle.Bold);
            weightLabel.ForeColor = Color.Red;
            weightLabel.Location = new Point(3, 15);
            weightLabel.Name = "weightLabel";
            weightLabel.Size = new Size(29, 30);
            weightLabel.TabIndex = 12;
            weightLabel.Text = "0";
            // label4
            label4.AutoSize = true;
            label4.Font = new Font("宋体", 15F);
            label4.Location = new Point(9, 566);
            label4.Name = "label4";
            label4.Size = new Size(69, 20);
            label4.TabIndex = 39;
            label4.Text = "车辆：";
            // label5
            label5.AutoSize = true;
            label5.Font = new Font("宋体", 15F);
            label5.Location = new Point(204, 566);
            label5.Name = "label5";
            label5.Size = new Size(89, 20);
            label5.TabIndex = 41;
            label5.Text = "供应商：";
            // queryBtn
            queryBtn.Font = new Font("宋体", 13F);
            queryBtn.Location = new Point(437, 557);
            queryBtn.Name = "queryBtn";
            queryBtn.Size = new Size(80, 35);
            queryBtn.TabIndex = 43;
            queryBtn.Text = "查询";
            queryBtn.UseVisualStyleBackColor = true;
            queryBtn.Click += queryBtn_Click;
            // qSupplierSelect
            qSupplierSelect.CodeArgs = null;
            qSupplierSelect.DrawMode = DrawMode.OwnerDrawFixed;
            qSupplierSelect.EnableTopItem = true;
            qSupplierSelect.Font = new Font("宋体", 12F);
            qSupplierSelect.FormattingEnabled = true;
            qSupplierSelect.Location = new Point(279, 562);
            qSupplierSelect.Name = "qSupplierSelect";
            qSupplierSelect.Range = 10;
            qSupplierSelect.Size = new Size(135, 27);
            qSupplierSelect.TabIndex = 42;
            // qCarSelect
            qCarSelect.CodeArgs = null;
            qCarSelect.DrawMode = DrawMode.OwnerDrawFixed;
            qCarSelect.EnableTopItem = true;
            qCarSelect.Font = new Font("宋体", 12F);
            qCarSelect.FormattingEnabled = true;
            qCarSelect.Location = new Point(64, 562);
            qCarSelect.Name = "qCarSelect";
            qCarSelect.Range = 10;
            qCarSelect.Size = new Size(135, 27);
            qCarSelect.TabIndex = 40;
            // farmerMenu
            farmerMenu.Items.AddRange(new ToolStripItem[] { farmerDelete });
            farmerMenu.Name = "farmerMenu";
            farmerMenu.Size = new Size(101, 26);
            // farmerDelete
            farmerDelete.Name = "farmerDelete";
            farmerDelete.Size = new Size(100, 22);
            farmerDelete.Text = "删除";
            farmerDelete.Click += farmerDelete_Click;
            // viewDetailBtn
            viewDetailBtn.Font = new Font("宋体", 15F);
            viewDetailBtn.Location = new Point(104, 287);
            viewDetailBtn.Name = "viewDetailBtn";
            viewDetailBtn.Size = new Size(80, 30);
            viewDetailBtn.TabIndex = 44;
            viewDetailBtn.Text = "记录";
            viewDetailBtn.UseVisualStyleBackColor = true;
            viewDetailBtn.Click += viewDetailBtn_Click;
            // WeightForm
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1276, 831);
            Controls.Add(viewDetailBtn);
            Controls.Add(queryBtn);
            Controls.Add(qSupplierSelect);
            Controls.Add(label5);
            Controls.Add(qCarSelect);
            Controls.Add(label4);
            Controls.Add(panel5);
            Controls.Add(abnormalGrid);
            Controls.Add(billGrid);
            Controls.Add(label17);
            Controls.Add(label16);
            Controls.Add(label15);
            Controls.Add(panel4);
            Controls.Add(panel3);
            Controls.Add(panel2);
            Controls.Add(panel1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "WeightForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "毛猪过磅";
            Load += WeightForm_Load;
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            ((ISupportInitialize)farmerGrid).EndInit();
            ((ISupportInitialize)weightGrid).EndInit();
            panel4.ResumeLayout(false);
            ((ISupportInitialize)houseGird).EndInit();
            ((ISupportInitialize)abnormalGrid).EndInit();
            ((ISupportInitialize)billGrid).EndInit();
            panel5.ResumeLayout(false);
            panel5.PerformLayout();
            farmerMenu.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region 串口操作

        /// <summary>
        /// 开启端口
        /// </summary>
        private void OpenSerialPort() {

            // Weighing already running means the port is set up, so nothing is redone.
            if (enableCheckBox.Checked) {
                return;
            }

            // All settings come from WeightContext.Config. A missing baud rate aborts before the
            // port is touched.
            if (!WeightContext.Config.RateSet.HasValue) {
                throw new Exception("请先配置称相关信息");
            }

            weightSerialPort.PortName = WeightContext.Config.ComSet;
            weightSerialPort.BaudRate = WeightContext.Config.RateSet.Value;

            //设置数据长度  
            weightSerialPort.DataBits = WeightContext.Config.BitSet.Value;


            // The read buffer is enlarged so bursts of frames can wait while the reader thread
            // sleeps.
            weightSerialPort.ReadBufferSize = 409600;

            if (!string.IsNullOrEmpty(WeightContext.Config.Format)) {
                // The config format is inserted into a composite string; "0.0" gives "{0:0.0}".
                format = "{0:{format}}".Replace("{format}", WeightContext.Config.Format);
            }

            // The scale model selects the frame parser, and any name not listed uses
            // Xk3190D10DataFormat.
            switch (WeightContext.Config.WeightSet) {
                case "IND560":
                    _dataFormat = new IND560DataFormat();
                    break;
                case "Xk3124":
                    _dataFormat = new Xk3124DataFormat();
                    break;
                case "Xk3190A9":
                    _dataFormat = new Xk3190A9DataFormat();
                    break;
                default:
                    _dataFormat = new Xk3190D10DataFormat();
                    break;
            }

            if (!weightSerialPort.IsOpen) {
                // Open failures are reported in a message box and not rethrown. The caller still
                // goes on to start the reader.
                try {
                    weightSerialPort.Open();
                }
                catch (InvalidOperationException) {
                    MessageBox.Show("指定的端口已打开");
                }
                catch (System.UnauthorizedAccessException) {
                    MessageBox.Show("对端口的访问被拒绝");
                }
            }
        }

        /// <summary>
        /// 启用串口 并读取数据
        /// </summary>
        private void ReadData() {
            // A new reader thread is started each time weighing is turned on, and DisableWeight
            // ends it.
            _inQueryThread = new Thread(InQuery);
            _inQueryThread.Start();
        }

        /// <summary>
        /// 处理输出数据
        /// </summary>
        private void InQuery() {
            while (_mainProcessIsRun) {
                // When nothing is waiting, the loop sleeps 1 ms and then reads zero characters.
                var reCount = weightSerialPort.BytesToRead;
                if (reCount == 0) {
                    Thread.Sleep(1);
                }
                var reBuff = new char[reCount];

                if (!weightSerialPort.IsOpen) {
                    continue;
                }

                weightSerialPort.Read(reBuff, 0, reCount);

                foreach (var t in reBuff) {
                    // A begin character starts a new frame and drops any partial one.
                    if (t == _dataFormat.Beginchar) {
                        _dataStrBuilder.Clear();
                        _dataStrBuilder.Append(t);
                    }
                    else if (t == _dataFormat.Endchar || _dataStrBuilder.Length == _dataFormat.DataLength - 1) {

                        _dataStrBuilder.Append(t);

                        string res;
                        bool isstable;
                        // Only frames that parse update the display. An empty result shows as 0,
                        // and the label is set on the UI thread through Invoke.
                        if (_dataFormat.ParseAscii(_dataStrBuilder.ToString(), out res, out isstable)) {

                            if (string.IsNullOrEmpty(res)) {
                                res = "0";
                            }

                            Invoke(new InvokeHandler(() => weightLabel.Text = string.Format(format, decimal.Parse(res))));
                        }

                        _dataStrBuilder.Clear();
                    }
                    else if (_dataStrBuilder.Length != 0) {
                        _dataStrBuilder.Append(t);
                    }
                }
            }
        }

        /// <summary>
        /// 禁用称重
        /// </summary>
        private void DisableWeight() {
            // The flag is cleared first so the loop can exit by itself. After 10 ms, a thread that
            // is still running is aborted and the port is closed.
            _mainProcessIsRun = false;
            WeightValue = 0;
            format = "{0:0.00}";
            Thread.Sleep(10);
            if (_inQueryThread.IsAlive) {
                _inQueryThread.Abort();
            }
            if (weightSerialPort.IsOpen) {
                weightSerialPort.Close();
            }
        }

        /// <summary>
        /// 启用或者禁用称重
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void enableCheckBox_Click(object sender, EventArgs e) {

            // With AutoCheck off, Checked still holds the state from before the click: unchecked
            // means start weighing. If OpenSerialPort throws, the box and buttons stay as they
            // were.
            if (!enableCheckBox.Checked) {
                OpenSerialPort();
                _mainProcessIsRun = true;
                ReadData();

            }
            else {
                DisableWeight();
            }

            // The box is flipped by hand, and the read buttons are enabled only while weighing is
            // on.
            enableCheckBox.CheckState = enableCheckBox.Checked ? CheckState.Unchecked : CheckState.Checked;
            readMaoBtn.Enabled = readPiBtn.Enabled = enableCheckBox.Checked;
        }


        /// <summary>
        /// The current scale value comes from the label text. An empty label gives null, and the
        /// read buttons count null as 0.
        /// </summary>
        private decimal? WeightValue {

            get {
                if (!string.IsNullOrEmpty(weightLabel.Text)) {
                    return decimal.Parse(weightLabel.Text);
                }

                return null;
            }
            // Writes the value through the active display format, so 0 shows as "0.00" by default.
            set { weightLabel.Text = string.Format(format, value); }
        }

        #endregion


        #region 定义

        /// <summary>
        /// The delegate used to marshal label and grid updates from the worker threads onto the UI
        /// thread.
        /// </summary>
        private delegate void InvokeHandler();

        #endregion
    }
}
