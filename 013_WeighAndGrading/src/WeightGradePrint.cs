/*
 * Prints one label from a PrintEntity through PrintAPI calls: it opens a USB printer port, draws
 * text lines, a barcode and a QR code at fixed coordinates, then prints and closes the port. All
 * drawing calls sit between B_CreateUSBPort and B_ClosePrn, so each Print call opens and closes
 * its own port.
 */
using QUASALIA.WinFormControl;
using System;

namespace WeighAndGrading {
    public static class WeightGradePrint {
        public static void Print(PrintEntity entity) {
            PrintAPI.B_GetUSBBufferLen();
            byte[] newUSBString = new byte[128];
            PrintAPI.B_EnumUSB(newUSBString);
            PrintAPI.B_CreateUSBPort(1); //创建USB端口
            // Positions are fixed numbers, so changing the layout means editing these coordinates;
            // each text item gets its own name, C1 to C9.
            PrintAPI.B_Prn_Text_TrueType(110, 26, 31, "宋体", 1, 700, 0, 0, 0, "C1", entity.AccountingUnit_Name);
            PrintAPI.B_Prn_Text_TrueType(42, 70, 31, "宋体", 1, 700, 0, 0, 0, "C2", "合格证");
            PrintAPI.B_Prn_Text_TrueType(440, 70, 31, "宋体", 1, 700, 0, 0, 0, "C3", entity.Goods_Name);
            PrintAPI.B_Prn_Text_TrueType(42, 120, 27, "宋体", 1, 400, 0, 0, 0, "C4", string.Format("生产日期：{0}",entity.Date.ToString("yyyy/MM/dd")));
            PrintAPI.B_Prn_Text_TrueType(42, 160, 27, "宋体", 1, 400, 0, 0, 0, "C5", string.Format("检 验 员：{0}", entity.Checker));
            PrintAPI.B_Prn_Text_TrueType(42, 200, 27, "宋体", 1, 400, 0, 0, 0, "C6", string.Format("保 质 期：{0}", entity.StoreCondition));
            PrintAPI.B_Prn_Text_TrueType(42, 240, 23, "宋体", 1, 400, 0, 0, 0, "C7", string.Format("电话：{0}", entity.TelNumber));
            PrintAPI.B_Prn_Text_TrueType(42, 280, 23, "宋体", 1, 400, 0, 0, 0, "C8", string.Format("产地：{0}", entity.Place));
            // The barcode value appears twice: as bars at y 320 and again as plain text at y 360
            // below them.
            PrintAPI.B_Prn_Barcode(42, 320, 0, "1", 3, 22, 35, 'N',
                entity.BarCode);
            PrintAPI.B_Prn_Text_TrueType(173, 360, 25, "宋体", 1, 500, 0, 0, 0, "C9", entity.BarCode);
            // The QR content comes from _2DQRCode and is placed at x 430, to the right of the text
            // column at x 42.
            PrintAPI.B_Bar2d_QR(430, 105, 2, 6, 'M', 'A', 0, 0, 0, entity._2DQRCode);
            PrintAPI.B_Set_Direction('B');
            PrintAPI.B_Print_Out(1);
            PrintAPI.B_ClosePrn();
        }
    }

    /// <summary>
    /// Values read by Print; the date is printed as yyyy/MM/dd, so 5 March 2024 becomes 2024/03/05.
    /// </summary>
    public class PrintEntity {
        public string AccountingUnit_Name { get; set; }
        public string Goods_Name { get; set; }
        public DateTime Date { get; set; }
        public string Checker { get; set; }
        public string StoreCondition { get; set; }
        public string Place { get; set; }
        public string TelNumber { get; set; }
        public string Address { get; set; }

        public string BarCode { get; set; }

        public string _2DQRCode { get; set; }
    }
}
