// Stand-in for the barcode library Barcode_Writer: Code 39, EAN-13 and EAN-8 drawn by ZXing.Net.
using System.Drawing;
using ZXing;

namespace Barcode_Writer
{
    public abstract class BarcodeBase
    {
        readonly BarcodeFormat mFormat;

        protected BarcodeBase(BarcodeFormat format) { mFormat = format; }

        /// <summary>The code of <paramref name="text"/>, 60 pixels high, as wide as its bars need, with the text under it.</summary>
        public Bitmap Generate(string text)
        {
            var writer = new BarcodeWriter { Format = mFormat };
            writer.Options.Height = 60;
            return writer.Write(text);
        }
    }

    public sealed class Code3of9 : BarcodeBase
    {
        public static readonly Code3of9 Instance = new Code3of9();
        Code3of9() : base(BarcodeFormat.CODE_39) { }
    }

    public sealed class EAN13 : BarcodeBase
    {
        public static readonly EAN13 Instance = new EAN13();
        EAN13() : base(BarcodeFormat.EAN_13) { }
    }

    public sealed class EAN8 : BarcodeBase
    {
        public static readonly EAN8 Instance = new EAN8();
        EAN8() : base(BarcodeFormat.EAN_8) { }
    }
}
