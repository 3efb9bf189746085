/*
 * Translates a Font into CSS, either as declaration text appended to a StringBuilder or as entries
 * set on a CssStyleCollection. Each style flag adds its own declaration. A size of -1 and a null
 * name mean unset and add nothing.
 */
using System.Text;
using Forks.Drawing;
using System.Web.UI;

namespace FendaVan.WebControls2
{
    internal static class FontUtil
    {
        /// <summary>
        /// Convenience overload that returns the declarations as a string.
        /// </summary>
        public static string BuildCss(Font font)
        {
            StringBuilder result = new StringBuilder();
            BuildCss(font, result);
            return result.ToString();
        }

        public static void BuildCss(Font font, StringBuilder sb)
        {
            if ((font.Styles & FontStyles.Italic) != 0)
                sb.Append("font-style:italic;");
            if ((font.Styles & FontStyles.Bold) != 0)
                sb.Append("font-weight:bold;");
            if ((font.Styles & FontStyles.StrikeOut) != 0)
                sb.Append("text-decoration:line-through;");
            if ((font.Styles & FontStyles.Underline) != 0)
                sb.Append("text-decoration:underline;");

            // Size is written in points. For example, a bold font of size 12 with no name gives
            // "font-weight:bold;font-size:12pt;".
            if (font.Size != -1)
            {
                sb.Append("font-size:");
                sb.Append(font.Size);
                sb.Append("pt;");
            }

            if (font.Name != null)
            {
                sb.Append("font-family:");
                sb.Append(font.Name);
                sb.Append(";");
            }
        }

        public static void BuildCss(Font font, CssStyleCollection css)
        {
            if ((font.Styles & FontStyles.Italic) != 0)
                css[HtmlTextWriterStyle.FontStyle] = "italic";
            if ((font.Styles & FontStyles.Bold) != 0)
                css[HtmlTextWriterStyle.FontWeight] = "bold";
            // Decorations are appended with a trailing space, so strike-out plus underline gives
            // "line-through underline " in one text-decoration value. An unset entry reads as null
            // and concatenates as empty.
            if ((font.Styles & FontStyles.StrikeOut) != 0)
                css[HtmlTextWriterStyle.TextDecoration] += "line-through ";
            if ((font.Styles & FontStyles.Underline) != 0)
                css[HtmlTextWriterStyle.TextDecoration] += "underline ";

            if (font.Size != -1)
            {
                css[HtmlTextWriterStyle.FontSize] = font.Size + "pt";
            }

            if (font.Name != null)
            {
                css[HtmlTextWriterStyle.FontFamily] = font.Name;
            }
        }
    }
    
}
