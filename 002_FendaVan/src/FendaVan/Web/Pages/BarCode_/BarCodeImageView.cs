/*
 * Serves a barcode image instead of an HTML page. OnInit builds a QR code when the "2d" query
 * value is "1", and otherwise a linear barcode from the "Type" and "Text" values. It writes the
 * bitmap as GIF straight to the response and ends the request.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Barcode_Writer;
using FendaVan.WebControls2.BillReports;
using FendaVan.WebPluginFramework.Pages;
using ZXing;
using ZXing.Common;

namespace FendaVan.Web.Pages.BarCode_
{
    class BarCodeImageView : SimplePage
    {
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);

            // Any "2d" value other than exactly "1", including a missing one, takes the linear
            // path.
            var image = Request.QueryString["2d"] == "1" ? Create2DBarCpde() : Create1DBarCode();
            Response.ContentType = "image/gif";
            image.Save(Response.OutputStream, ImageFormat.Gif);
            // Ending the response here stops the rest of the page lifecycle, so no page markup
            // follows the GIF bytes.
            Response.End();
        }

        private Bitmap Create2DBarCpde()
        {
            var writer = new BarcodeWriter();
            writer.Options.Width = 150;
            writer.Options.Height = 150;
            writer.Format = BarcodeFormat.QR_CODE;
            string encodeType = Request.QueryString["EncodeType"];
            if (!string.IsNullOrEmpty(encodeType))
                writer.Options.Hints.Add(EncodeHintType.CHARACTER_SET, encodeType);
            return writer.Write(Request.QueryString["Text"]);
        }

        private Bitmap Create1DBarCode()
        {
            // Convert.ToInt32 turns a missing Type into 0. Enum.ToObject accepts any integer, so a
            // number with no matching case reaches the default branch of Create.
            var type = Convert.ToInt32(Request.QueryString["Type"]);
            BarCodeType requestType = (BarCodeType)Enum.ToObject(typeof(BarCodeType), type);
            string text = Request.QueryString["Text"];
            BarcodeBase barcode = Create(requestType);
            var image = barcode.Generate(text);
            return image;
        }

        private static BarcodeBase Create(BarCodeType type)
        {
            switch (type)
            {
                // Each case returns the shared Instance of that writer rather than a new object.
                case BarCodeType.Code3of9: return Code3of9.Instance;
                case BarCodeType.EAN13: return EAN13.Instance;
                case BarCodeType.EAN8: return EAN8.Instance;
                default:
                    throw new Exception("不支持的条码类型");
            }
        }
    }
}
