/*
 * Appends the CSS text-align declaration for an alignment mode to a StringBuilder. For Auto, Build
 * writes nothing and returns false, leaving alignment to the page. Left, Right and Center each add
 * one declaration and return true.
 */
using System.Text;
using Forks.Utils;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// 文字对齐方式帮助类
    /// </summary>
    internal sealed class TextAlignStyle
    {
        private readonly TextAlignMode mAlign;

        public TextAlignStyle(TextAlignMode align)
        {
            mAlign = align;
        }

        public bool Build(StringBuilder sb)
        {
            if (mAlign == TextAlignMode.Auto)
                return false;

            switch (mAlign)
            {
                case TextAlignMode.Left:
                    sb.Append("text-align:left;");
                    break;
                case TextAlignMode.Right:
                    sb.Append("text-align:right;");
                    break;
                case TextAlignMode.Center:
                    sb.Append("text-align:center;");
                    break;
                default:
                    // Any other enum value goes to PCheck.UnknownEnumValue; if that call returns,
                    // Build still returns true.
                    PCheck.UnknownEnumValue(mAlign);
                    break;
            }
            return true;
        }
    }
}
