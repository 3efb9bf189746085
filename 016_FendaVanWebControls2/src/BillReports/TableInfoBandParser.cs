/*
 * Parses TableInfo elements into grid bands whose children each occupy a rectangle of cells. The
 * shared base handles the Text, TextLabel, TextValue and Band children, and reports back when a
 * tag is not one of these. DFTableInfoBandParser then maps Field, FieldLabel and FieldValue
 * children onto a DFTableInfoBand bound to a data-form object. After each child is added, the
 * parser copies the element's WrapMode onto the newly added item and skips past the element.
 */
using System.Xml;
using Forks.Utils.Collections;
using Forks.Utils;
using System;

namespace FendaVan.WebControls2.BillReports
{
    internal abstract class TableInfoBandParserBase : InfoBandParserBase
    {
        public TableInfoBandParserBase(XmlReader reader, ResolveBackLookup<string, object> parameters)
            : base(reader, parameters)
        {
        }

        /// <summary>
        /// Returns false without reading or adding anything for tags it does not handle, so the
        /// caller can try its own tags on the same element.
        /// </summary>
        protected bool ParseChild(TableInfoBand band, Rect r)
        {
            switch (mReader.LocalName)
            {
                case "Text":
                    band.AddText(r.Left, r.Right, r.Top,
                        r.Bottom, Label, Text, LabelWidth, Font);
                    break;
                case "TextLabel":
                    band.AddTextLabel(
                        r.Left, r.Right, r.Top, r.Bottom,
                        Label, LabelWidth, LabelAlign, Font);
                    break;
                case "TextValue":
                    band.AddTextValue(r.Left, r.Right, r.Top, r.Bottom, Text, ValueAlign, Font);
                    break;
                case "Band":
                    band.AddBand(r.Left, r.Right, r.Top, r.Bottom, Band, ValueAlign);
                    break;
                default:
                    return false;
            }

            // This relies on each case above adding exactly one item, which is always the last one
            // in mItems.
            band.mItems[band.mItems.Count - 1].Wrap = this.WrapMode;
            mReader.Skip();
            return true;
        }

        protected static TableLineOptions ParseLine(string val)
        {
            if (val == "NoLine") return TableLineOptions.NoLine;
            if (val == "Grid") return TableLineOptions.Grid;
            PCheck.Fail(val + "不是合法的TableLineOptions");
            return TableLineOptions.NoLine;
        }

        private Band Band
        {
            get
            {
                // Moves the reader into the Band element so that the nested band element is
                // parsed. The nested band must not enable paging.
                mReader.Read();
                bool isPaging;
                var band = ParseSubBand(out isPaging);
                PCheck.IsFalse(isPaging, "在TableInfoBand中的子Band支持翻页");
                return band;
            }
        }

        protected int LabelWidth { get { return GetIntAttr("lblWidth", -1); } }
        protected TextAlignMode LabelAlign { get { return ParseAlign(TextAlignMode.Right); } }
        protected TextAlignMode ValueAlign { get { return ParseAlign(TextAlignMode.Auto); } }

        protected Rect ParseBound()
        {
            // The bounds attribute is read in the order left,right,top,bottom. For example,
            // "0,2,1,1" gives Left 0, Right 2, Top 1 and Bottom 1. Fewer than four numbers makes
            // the indexing fail.
            string[] parts = mReader["bounds"].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return new Rect(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
        }

        protected struct Rect
        {
            public readonly int Left;
            public readonly int Right;
            public readonly int Top;
            public readonly int Bottom;

            public Rect(int left, int right, int top, int bottom)
            {
                Left = left; Right = right; Top = top; Bottom = bottom;
            }
        }
    }

    internal sealed class DFTableInfoBandParser : TableInfoBandParserBase
    {
        public DFTableInfoBandParser(XmlReader reader, ResolveBackLookup<string, object> parameters)
            : base(reader, parameters)
        {
        }

        protected override Band doParse()
        {
            var band = new DFTableInfoBand(
                ParseDFObject(), GetIntAttr("cols"), GetIntAttr("rows"));
            band.layout = mReader["layout"];
            band.Font = Font;
            // If the line attribute is absent, the table is drawn without grid lines.
            band.LineOptions = ParseLine(mReader["line"] ?? "NoLine");
            

            if (mReader.IsEmptyElement) return band;

            mReader.Read();
            while (mReader.NodeType == XmlNodeType.Element)
            {
                // Bounds are parsed before the tag is identified, so every child element must
                // carry a bounds attribute.
                var r = ParseBound();
                if (ParseChild(band, r))
                {
                    continue;
                }
                switch (mReader.LocalName)
                {
                    case "Field":
                        // Label may be null, in which case AddField falls back to the field's own
                        // prompt.
                        band.AddField(r.Left, r.Right, r.Top, r.Bottom,
                            Name, LabelWidth, Label, Font);
                        break;
                    case "FieldLabel":
                        band.AddFieldLabel(r.Left, r.Right, r.Top, r.Bottom,
                            Name, LabelWidth, LabelAlign, Font);
                        break;
                    case "FieldValue":
                        band.AddFieldValue(r.Left, r.Right, r.Top, r.Bottom,
                            Name, ValueAlign, mReader["format"], Font);
                        break;
                    default:
                        PCheck.Fail("无法识别的tag: " + mReader.LocalName);
                        break;
                }

                band.mItems[band.mItems.Count - 1].Wrap = this.WrapMode;
                mReader.Skip();
            }

            return band;
        }
    }
}
