/*
 * Prints a single slip on a USB label printer through the PrintAPI calls, for one record passed in
 * by the caller. It opens the port, draws a title and a QR code of the record ID wrapped in "s"
 * and "e", then writes one text line per field, prints one copy and closes the port. GetHouseNames
 * turns the comma-separated house list into printed lines.
 */
using QUASALIA.WinFormControl;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualityAndOrder
{
	/// <summary>
	/// 急宰单打印
	/// </summary>
	public static class HurryRecordPrint
	{
		public static void Print(BO.BO.Bill.HurryRecord entity)
		{
			PrintAPI.B_GetUSBBufferLen();
			byte[] bPrinterName = new byte[128];
			PrintAPI.B_EnumUSB(bPrinterName);
			PrintAPI.B_CreateUSBPort(1);
			PrintAPI.B_Prn_Text_TrueType(255, 15, 38, "宋体", 1, 700, 0, 0, 0, "C1", "急宰单");
			PrintAPI.B_Bar2d_QR(40, 75, 2, 12, 'M', 'A', 0, 0, 0, string.Format("s{0}e", entity.ID));
			// nY starts at 50 and grows by 40 before each text line, so the first field lands at y
			// 90. nX names each text object C2, C3 and so on, after the title's C1.
			int nY = 50; int nX = 1;
			PrintAPI.B_Prn_Text_TrueType(300, nY += 40, 32, "宋体", 1, 600, 0, 0, 0, "C" + (nX += 1), string.Format("磅单号：{0}", entity.B3WeighBill_ID));
			PrintAPI.B_Prn_Text_TrueType(300, nY += 40, 32, "宋体", 1, 600, 0, 0, 0, "C" + (nX += 1), string.Format("总头数：{0}", entity.TotalNumber));
			PrintAPI.B_Prn_Text_TrueType(300, nY += 40, 32, "宋体", 1, 600, 0, 0, 0, "C" + (nX += 1), string.Format("急宰头数：{0}", entity.HurryNumber));
			List<string> houseList = GetHouseNames(entity.LiveColonyHouse_Name);
			// The first house line goes beside the label; the loop below prints any further lines
			// under it at x 303, padded with spaces.
			PrintAPI.B_Prn_Text_TrueType(300, nY += 40, 32, "宋体", 1, 600, 0, 0, 0, "C" + (nX += 1), string.Format("圈  舍：{0}", houseList.Any() ? houseList[0] : string.Empty));
			if (houseList.Any())
			{
				houseList.RemoveAt(0);
			}
			foreach (var item in houseList)
			{
				PrintAPI.B_Prn_Text_TrueType(303, nY += 40, 32, "宋体", 1, 600, 0, 0, 0, "C" + (nX += 1), string.Format("       {0}", item));
			}
			PrintAPI.B_Prn_Text_TrueType(300, nY += 40, 32, "宋体", 1, 600, 0, 0, 0, "C" + (nX += 1), string.Format("时  间：{0}", entity.Time.ToString("MM/dd HH:mm")));
			PrintAPI.B_Set_Direction('B');
			PrintAPI.B_Print_Out(1);
			PrintAPI.B_ClosePrn();
		}

		/// <summary>
		/// Groups the comma-separated names two per line, so "A,B,C" gives ["A,B", "C"]. Null or
		/// empty input gives an empty list.
		/// </summary>
		private static List<string> GetHouseNames(string houseName)
		{
			List<string> result = new List<string>();
			if (string.IsNullOrEmpty(houseName))
			{
				return result;
			}
			string[] houseNames = houseName.Split(',');
			string temp = string.Empty;
			foreach (var item in houseNames)
			{
				if (string.IsNullOrEmpty(temp))
				{
					temp = item;
				}
				else
				{
					result.Add(string.Format("{0},{1}", temp, item));
					temp = string.Empty;
				}
			}
			// With an odd count, the last name is left alone on its own line.
			if (!string.IsNullOrEmpty(temp))
			{
				result.Add(temp);
			}
			return result;
		}


	}
}
