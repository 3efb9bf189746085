// Stand-in for the label printer and its vendor DLL (Argox PPLB, USB): each call appends its label command to a file.
using System;
using System.IO;
using System.Text;

namespace QUASALIA.WinFormControl
{
    /// <summary>
    /// The label printer calls of the stations. The printer is the file named by the environment
    /// variable LABEL_PRINTER_FILE (default LabelPrinter.txt in the working directory): B_CreateUSBPort
    /// opens a label, every drawing call writes one command line, B_Print_Out writes the copies line and
    /// B_ClosePrn ends the label. Return values are 0 (done), as the DLL's.
    /// </summary>
    public static class PrintAPI
    {
        const string PrinterName = "LabelPrinter";

        private static StringBuilder _label;

        public static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("LABEL_PRINTER_FILE") ?? "LabelPrinter.txt"; }
        }

        /// <summary>Length of the printer list that B_EnumUSB writes.</summary>
        public static int B_GetUSBBufferLen()
        {
            return Encoding.ASCII.GetByteCount(PrinterName);
        }

        public static int B_EnumUSB(byte[] buf)
        {
            Encoding.ASCII.GetBytes(PrinterName, 0, Math.Min(PrinterName.Length, buf.Length), buf, 0);
            return 0;
        }

        public static int B_CreateUSBPort(int nPort)
        {
            _label = new StringBuilder();
            return Write("N");
        }

        public static int B_Prn_Text_TrueType(int x, int y, int fheight, string ftname, int fspin, int fweight, int fitalic, int funline, int fstrikeout, string id_name, string data)
        {
            return Write($"T{x},{y},{fheight},\"{ftname}\",{fspin},{fweight},{fitalic},{funline},{fstrikeout},\"{id_name}\",\"{data}\"");
        }

        public static int B_Prn_Barcode(int x, int y, int ori, string type, int narrow, int width, int height, char human, string data)
        {
            return Write($"B{x},{y},{ori},{type},{narrow},{width},{height},{human},\"{data}\"");
        }

        public static int B_Bar2d_QR(int x, int y, int model, int scl, char error, char dinput, int c, int d, int p, string data)
        {
            return Write($"W{x},{y},{model},{scl},{error},{dinput},{c},{d},{p},\"{data}\"");
        }

        public static int B_Set_Direction(char direction)
        {
            return Write("Z" + direction);
        }

        public static int B_Print_Out(int labset)
        {
            return Write("P" + labset);
        }

        public static void B_ClosePrn()
        {
            File.AppendAllText(FilePath, _label.ToString(), Encoding.UTF8);
            _label = null;
        }

        private static int Write(string command)
        {
            _label.Append(command).Append('\n');
            return 0;
        }
    }
}
