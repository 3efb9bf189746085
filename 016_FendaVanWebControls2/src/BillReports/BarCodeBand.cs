/*
 * Renders a bill report band as an image that points at a barcode page, passing the code type,
 * text and an optional 2D flag in the query string. BarCodeBandParser reads one XML element into a
 * BarCodeBand. It takes the width, height and 2D flag before the element text. When the report
 * builds its page, CreateControls turns the band into an Image control.
 */
using System;
using System.Xml;
using System.Web.UI.WebControls;
using Forks.Utils;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Forks.Utils.Collections;
using System.Web;


namespace FendaVan.WebControls2.BillReports
{
    public class BarCodeBand : Band
    {
        public BarCodeBand(string text)
        {
            mText = text;
        }

        private string mText;

        #region Type
        public BarCodeType Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }

        /// <summary>
        /// Used when no type is set; doParse never assigns Type, so bands created by the parser
        /// keep this value.
        /// </summary>
        BarCodeType mType = BarCodeType.Code3of9;
        #endregion

        public bool Is2D { get; set; }

        #region Width
        public Unit Width
        {
            get
            {
                return mWidth;
            }
            set
            {
                mWidth = value;
            }
        }
        /// <summary>
        /// Unit.Empty leaves the image's width unset unless a size is assigned.
        /// </summary>
        Unit mWidth = Unit.Empty;
        #endregion

        #region Height
        public Unit Height
        {
            get
            {
                return mHeight;
            }
            set
            {
                mHeight = value;
            }
        }
        Unit mHeight = Unit.Empty; 
        #endregion

        internal override Control CreateControls(BillReport report)
        {

            // Type.ToString("D") writes the enum as its integer value rather than its name.
            var url = string.Format("~/BarCode_/BarCodeImageView.aspx?Type={0}&Text={1}",
                Type.ToString("D"),HttpUtility.UrlDecode(mText));
            if (Is2D)
            {
                // The 2d=1 parameter is added only for 2D bands; otherwise it is absent.
                url = AspUtil.AddParamToUrl(url, "2d", "1");
            }
            url = AspUtil.ToGlobal(url);
            // A border width of 0 points removes the image border; Width and Height are passed
            // through unchanged.
            return new Image { ImageUrl = url, BorderWidth = Unit.Point(0), Width = Width, Height = Height};
        }
    }

    internal sealed class BarCodeBandParser : BandParserBase
    {
        public BarCodeBandParser(XmlReader reader, ResolveBackLookup<string, object>parameters)
            : base(reader, parameters)
        {

        }
        private string Text
        {
            get
            {
                // Reads the element's text and substitutes report parameters into it.
                // ReadElementContentAsString consumes the element, so this must be read once,
                // after everything else.
                return ReplaceParameter(ReadElementContentAsString());
            }
        }

        private Unit Width
        {
            get
            {
                return ParseUnit("width");
            }
        }
        private Unit Height
        {
            get
            {
                return ParseUnit("height");
            }
        }

        private bool Is2D
        {
            get
            {
                return ParseBool("is2D",false);
            }
        }

        protected override Band doParse()
        {
            // Width, height and the 2D flag are read into locals before Text, because reading Text
            // moves the reader past the current element.
            var height = this.Height;
            var width = this.Width;
            var is2d = this.Is2D;
            return new BarCodeBand(Text)
            {
                Width = width,
                Height = height,
                 Is2D = is2d
            };
        }
    }

}
