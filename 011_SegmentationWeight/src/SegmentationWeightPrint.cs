/*
 * Prints labels on a USB label printer through PrintAPI. Each method creates the USB port, places
 * text fields, a linear barcode with its readable text and a QR code, sets the direction, prints,
 * and then closes the printer. Every call is therefore self-contained. Print lays out the full
 * goods label from a PrintEntity, while PrintEnd lays out a shorter label with only the unit name,
 * Weight, Number and the codes.
 */
using QUASALIA.WinFormControl;

namespace SegmentationWeight
{
    public class SegmentationWeightPrint
    {
        /// <summary>
        /// Uses the same header, barcode and QR positions as Print but leaves out the goods
        /// details. Its QR code encodes BarCode rather than _2DQRCode.
        /// </summary>
        public static void PrintEnd(PrintEntity entity)
        {
            var num = PrintAPI.B_GetUSBBufferLen();
            PrintAPI.B_EnumUSB(new byte[128]);
            // The port is created before any drawing call, and B_ClosePrn closes the printer at
            // the end, so the next call opens its own port.
            PrintAPI.B_CreateUSBPort(1);

            PrintAPI.B_Prn_Text_TrueType(110, 26, 31, "宋体", 1, 700, 0, 0, 0, "C1", entity.AccountingUnit_Name);

            PrintAPI.B_Prn_Text_TrueType(42, 120, 27, "宋体", 1, 400, 0, 0, 0, "C4", string.Format("总重量：{0}", entity.Weight));
            PrintAPI.B_Prn_Text_TrueType(42, 200, 27, "宋体", 1, 400, 0, 0, 0, "C6", string.Format("总数量：{0}", entity.Number));

            PrintAPI.B_Prn_Barcode(42, 320, 0, "1", 3, 22, 35, 'N', entity.BarCode);
            PrintAPI.B_Prn_Text_TrueType(173, 360, 25, "宋体", 1, 500, 0, 0, 0, "C9", entity.BarCode);

            PrintAPI.B_Bar2d_QR(430, 105, 2, 6, 'M', 'A', 0, 0, 0, entity.BarCode);
            PrintAPI.B_Set_Direction('B');
            PrintAPI.B_Print_Out(1);
            PrintAPI.B_ClosePrn();
        }

        public static void Print(PrintEntity entity)
        {

            var num = PrintAPI.B_GetUSBBufferLen();
            PrintAPI.B_EnumUSB(new byte[128]);
            PrintAPI.B_CreateUSBPort(1);

            PrintAPI.B_Prn_Text_TrueType(110, 26, 31, "宋体", 1, 700, 0, 0, 0, "C1", entity.AccountingUnit_Name);

            PrintAPI.B_Prn_Text_TrueType(42, 70, 31, "宋体", 1, 400, 0, 0, 0, "C2", string.Format("产品重量：{0}", entity.Weight));
            PrintAPI.B_Prn_Text_TrueType(400, 70, 31, "宋体", 1, 700, 0, 0, 0, "C3", entity.Goods_Name);

            // The date prints as a four-digit year, month and day, separated by slashes.
            PrintAPI.B_Prn_Text_TrueType(42, 120, 27, "宋体", 1, 400, 0, 0, 0, "C4", string.Format("生产日期：{0}", entity.Date.ToString("yyyy/MM/dd")));
            PrintAPI.B_Prn_Text_TrueType(42, 160, 27, "宋体", 1, 400, 0, 0, 0, "C5", string.Format("检 验 员：{0}", entity.Checker));
            PrintAPI.B_Prn_Text_TrueType(42, 200, 27, "宋体", 1, 400, 0, 0, 0, "C6", string.Format("保 质 期：{0}", entity.StoreCondition));
            PrintAPI.B_Prn_Text_TrueType(42, 240, 23, "宋体", 1, 400, 0, 0, 0, "C7", string.Format("电话：{0}", entity.TelNumber));
            PrintAPI.B_Prn_Text_TrueType(42, 280, 23, "宋体", 1, 400, 0, 0, 0, "C8", string.Format("产地：{0}", entity.Place));

            PrintAPI.B_Prn_Barcode(42, 320, 0, "1", 3, 22, 35, 'N', entity.BarCode);
            PrintAPI.B_Prn_Text_TrueType(173, 360, 25, "宋体", 1, 500, 0, 0, 0, "C9", entity.BarCode);

            // Unlike PrintEnd, this QR code carries _2DQRCode, while the linear barcode above
            // still carries BarCode.
            PrintAPI.B_Bar2d_QR(430, 105, 2, 6, 'M', 'A', 0, 0, 0, entity._2DQRCode);
            PrintAPI.B_Set_Direction('B');
            PrintAPI.B_Print_Out(1);
            PrintAPI.B_ClosePrn();
        }
    }

    /// <summary>
    /// Both print methods pass these values to the printer as given. Weight and Number are strings,
    /// so the caller decides their formatting.
    /// </summary>
    public class PrintEntity
    {
        public string AccountingUnit_Name { get; set; }

        public string Goods_Name { get; set; }

        public System.DateTime Date { get; set; }

        public string Checker { get; set; }

        public string StoreCondition { get; set; }

        public string Place { get; set; }

        public string TelNumber { get; set; }

        public string Address { get; set; }

        public string BarCode { get; set; }

        public string _2DQRCode { get; set; }

        public string Weight { get; set; }

        public string Number { get; set; }
    }
}
