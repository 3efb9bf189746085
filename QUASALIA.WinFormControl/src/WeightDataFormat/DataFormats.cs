using System.Globalization;
using System.Linq;

namespace QUASALIA.WinFormControl.WeightDataFormat
{
    /// <summary>
    /// A scale indicator's continuous output: a frame runs from Beginchar to Endchar, DataLength
    /// characters in all. ParseAscii gives the weight as plain decimal text ("0" for zero) and whether
    /// the scale is at rest; it is false for a frame that is not well formed.
    /// </summary>
    public interface IDataFormat
    {
        char Beginchar { get; }

        char Endchar { get; }

        int DataLength { get; }

        bool ParseAscii(string frame, out string weight, out bool isStable);
    }

    /// <summary>
    /// Mettler Toledo standard continuous output (IND560): STX, status bytes A, B, C, six weight digits,
    /// six tare digits, CR. Status A bits 0-2 place the decimal point (0: ×100, 1: ×10, 2: ×1, 3-7: 1-5
    /// decimals); status B bit 1 is the minus sign and bit 3 "in motion".
    /// </summary>
    public class IND560DataFormat : IDataFormat
    {
        public char Beginchar { get { return '\x02'; } }

        public char Endchar { get { return '\r'; } }

        public int DataLength { get { return 17; } }

        public bool ParseAscii(string frame, out string weight, out bool isStable)
        {
            weight = null;
            isStable = false;
            if (frame == null || frame.Length != DataLength || frame[0] != Beginchar || frame[DataLength - 1] != Endchar)
                return false;
            var digits = frame.Substring(4, 6);
            if (!digits.All(char.IsDigit))
                return false;
            int point = frame[1] & 7, statusB = frame[2];
            var value = decimal.Parse(digits, CultureInfo.InvariantCulture);
            for (var i = point; i < 2; i++) value *= 10;
            for (var i = 2; i < point; i++) value /= 10;
            weight = Text((statusB & 2) != 0 ? -value : value);
            isStable = (statusB & 8) == 0;
            return true;
        }

        internal static string Text(decimal value)
        {
            return value.ToString("0.#####", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Toledo XK3124 indicators send the same continuous frame as the IND560.</summary>
    public class Xk3124DataFormat : IND560DataFormat
    {
    }

    /// <summary>
    /// Yaohua XK3190 continuous output (A9): STX, sign '+'/'-', six weight digits, the number of
    /// decimals (0-4), the XOR of those eight characters as two hex digits (high, low), ETX. The frame
    /// has no motion flag, so every reading counts as stable.
    /// </summary>
    public class Xk3190A9DataFormat : IDataFormat
    {
        public char Beginchar { get { return '\x02'; } }

        public char Endchar { get { return '\x03'; } }

        public int DataLength { get { return 12; } }

        public bool ParseAscii(string frame, out string weight, out bool isStable)
        {
            weight = null;
            isStable = false;
            if (frame == null || frame.Length != DataLength || frame[0] != Beginchar || frame[DataLength - 1] != Endchar)
                return false;
            var digits = frame.Substring(2, 6);
            var sign = frame[1];
            if ((sign != '+' && sign != '-') || !digits.All(char.IsDigit) || frame[8] < '0' || frame[8] > '4')
                return false;
            var check = frame.Substring(1, 8).Aggregate(0, (x, c) => x ^ c);
            if (frame.Substring(9, 2) != check.ToString("X2"))
                return false;
            var value = decimal.Parse(digits, CultureInfo.InvariantCulture);
            for (var i = '0'; i < frame[8]; i++) value /= 10;
            weight = IND560DataFormat.Text(sign == '-' ? -value : value);
            isStable = true;
            return true;
        }
    }

    /// <summary>The XK3190-D10 sends the A9's continuous frame.</summary>
    public class Xk3190D10DataFormat : Xk3190A9DataFormat
    {
    }
}
