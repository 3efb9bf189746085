/*
 * Shared helpers for the control library: URLs and HTML tags for scripts, styles, HTC behaviors
 * and images embedded in this assembly, table-cell span helpers, column alignment and totals by
 * field type, and display formatting with an optional custom formatter. Resource names are formed
 * by adding a folder-like prefix to a short file name before TSWebResource resolves the URL. The
 * summing and formatting methods branch on the field's type kind after unwrapping nullable, so a
 * nullable decimal field counts as Decimal.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Forks.Utils;
using System.Collections;
using Forks.EnterpriseServices.DataForm;
using System.Reflection;
using Forks.Utils.TypeDescs;
using System.Web.UI.WebControls;
using System.Web;
using FendaVan.WebControls2;
using System.Diagnostics;

namespace FendaVan.WebControls2
{
    static class Util
    {
        public const string NonBlankSpace = "&nbsp;";

        /// <summary>
        /// The prefixes turn short names into resource names, e.g. "a.css" becomes
        /// "FendaVan.WebControls2.styles.a.css".
        /// </summary>
        const string CssPrefix = "FendaVan.WebControls2.styles.";
        const string JSPrefix = "FendaVan.WebControls2.scripts.";

        /// <summary>
        /// GetImageUrl adds no prefix, so callers join ImgPrefix to the image name themselves.
        /// </summary>
        public const string ImgPrefix = "FendaVan.WebControls2.images.";
        public const string TSButtonCssClass = "tsButton";
        public const string DropListCssClass = "dropList";
        public const string DFValueLabelCssClass = "dfValueLabel";
       

        static readonly Assembly mAssembly = typeof(Util).Assembly;

        internal static readonly Logger Logger = new Logger("WebControls2");

        public static void AppendCssClassWithHtc(StringBuilder sb, string className, string htcFile)
        {
            AppendCssClassWithHtc(sb, className, htcFile, null);
        }

        /// <summary>
        /// Writes a style block that attaches an HTC behavior to the className selector. Any
        /// extracss goes inside the same rule; null adds nothing.
        /// </summary>
        public static void AppendCssClassWithHtc(StringBuilder sb, string className, string htcFile, string extracss)
        {
            sb.Append( "<style type='text/css'>");
            sb.Append(className);
            sb.Append(" {behavior: url('");
            sb.Append(GetHtcUrl(htcFile));
            sb.Append("');");
            if (extracss != null)
            {
                sb.Append(extracss);
            }
            sb.AppendLine("}</style>\n");
        }

        /// <summary>
        /// Registered under the full resource name, so a second registration of the same script on
        /// a page is ignored.
        /// </summary>
        public static void RegisterJavaScript(Page page, string jsName)
        {
            var scriptName = JSPrefix + jsName;
            page.ClientScript.RegisterClientScriptInclude(
                typeof(Util), scriptName, TSWebResource.GetUrl(scriptName, typeof(Util).Assembly));
        }

        /// <summary>
        /// HTC behaviors are stored with the scripts, so their URLs use the script prefix.
        /// </summary>
        public static string GetHtcUrl(string htcFile)
        {
            return GetJavaScriptUrl(htcFile);
        }

        public static string GetJavaScriptUrl(string jsName)
        {
            return GetJavaScriptUrl(jsName, false);
        }

        public static string GetCssUrl(string cssName)
        {
            return TSWebResource.GetUrl(CssPrefix + cssName, mAssembly);
        }

        /// <summary>
        /// With encode true the URL is HTML-encoded; the public overload always passes false.
        /// </summary>
        static string GetJavaScriptUrl(string jsName, bool encode)
        {
            var ret = TSWebResource.GetUrl(JSPrefix + jsName, mAssembly);
            if (encode)
                return HttpUtility.HtmlEncode(ret);
            else
                return ret;
        }

        public static string GetImageUrl(string imgName)
        {
            return TSWebResource.GetUrl(imgName, mAssembly);
        }

        /// <summary>
        /// Keyed by cssName, so registering the same stylesheet twice on a page adds one link.
        /// </summary>
        public static void RegisterCss(Page page, string cssName)
        {
            var sb = new StringBuilder();
            AppendCss(sb, cssName);
            page.ClientScript.RegisterClientScriptBlock(
                typeof(Util), cssName, sb.ToString(), false);
        }

        public static void AppendCss(StringBuilder sb, string cssName)
        {
            sb.Append("<link href='");
            sb.Append(GetCssUrl(cssName));
            sb.Append("' rel='stylesheet' type='text/css'/>\n");
        }

        internal static void AppendCssUrl(StringBuilder sb, string cssUrl)
        {
            sb.Append("<link href='");
            sb.Append(cssUrl);
            sb.Append("' rel='stylesheet' type='text/css'/>\n");
        }

        public static void AppendJavascript(StringBuilder sb, string jsName)
        {
            sb.Append("<script src=\"");
            sb.Append(GetJavaScriptUrl(jsName));
            sb.Append("\"></script>");
        }

        /// <summary>
        /// Writes the same link as AppendCss, limited to print media.
        /// </summary>
        public static void AppendPrintCss(StringBuilder sb, string cssName)
        {
            sb.Append("<link media='print' href='");
            sb.Append(GetCssUrl(cssName));
            sb.Append("' rel='stylesheet' type='text/css'/>\n");
        }

        public static void InsertBlank(Control container)
        {
            container.Controls.Add(new LiteralControl(NonBlankSpace));
        }

        /// <summary>
        /// A span of 1 is stored as -1, which HtmlTableCell treats as unset, so no rowspan
        /// attribute is written.
        /// </summary>
        public static void SetRowSpan(HtmlTableCell cell, int rowSpan)
        {
            if (rowSpan == 1)
                cell.RowSpan = -1;
            else
                cell.RowSpan = rowSpan;
        }

        public static void SetColSpan(HtmlTableCell cell, int colSpan)
        {
            if (colSpan == 1)
                cell.ColSpan = -1;
            else
                cell.ColSpan = colSpan;
        }

        public static string GetAlignByType(IDFField field)
        {
            return GetAlignByType(field.FieldType.UnWrapNullable());
        }

        /// <summary>
        /// Int32 and Int64 center, Decimal and Money align right, and every other kind gives an
        /// empty string.
        /// </summary>
        public static string GetAlignByType(ITypeDesc t)
        {
            switch (t.Kind)
            {
                case TypeKind.Int32:
                case TypeKind.Int64:
                    return "center";
                case TypeKind.Decimal:
                case TypeKind.Money:
                    return "right";
                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Dispatches on the unwrapped field kind; other kinds fail the PCheck. The throw after the
        /// switch is reached only if PCheck.Fail returns.
        /// </summary>
        public static object ComputeSum(IList list, IDFField field)
        {
            switch (field.FieldType.UnWrapNullable().Kind)
            {
                case TypeKind.Money:
                    return ComputeMoneySum(list, field);
                case TypeKind.Decimal:
                    return ComputeDecimalSum(list, field);
                case TypeKind.Int32:
                    return ComputeIntSum(list, field);
                default:
                    PCheck.Fail("只支持对decimal, Money和int类型计算总计");
                    break;
            }
            throw new Exception("Internal error: 242525f8-6807-4a71-b9a9-b83839f9285f");
        }

        /// <summary>
        /// Null values are skipped, so an empty list or all-null values give 0.
        /// </summary>
        private static int ComputeIntSum(IList list, IDFField field)
        {
            var sum = 0;
            foreach (var o in list)
            {
                var v = field.GetValue(o);
                if (v == null) { continue; }
                sum += (int)v;
            }
            return sum;
        }

        private static decimal ComputeDecimalSum(IList list, IDFField field)
        {
            var sum = new decimal(0);
            foreach (var o in list)
            {
                var v = field.GetValue(o);
                if (v == null)
                    continue;
                // Decimal addition throws OverflowException past decimal's range instead of
                // wrapping.
                sum += (decimal)v;
            }
            return sum;
        }

        private static object ComputeMoneySum(IList list, IDFField field)
        {
            var sum = new decimal(0);
            foreach (var o in list)
            {
                // Values that are not IMoney, including null, are skipped.
                var v = field.GetValue(o) as IMoney;
                if (v == null)
                    continue;
                sum += v.Value;
            }
            Type moneyType;
            // IsMoneyType reports the field's concrete money type through the out parameter, so
            // the total is created as that type rather than a plain decimal.
            Money.IsMoneyType(field.FieldType, out moneyType);
            return Money.Create(moneyType, sum);
        }

        /// <summary>
        /// Reads the field from owner and formats it through EDecimalValueToDisplayString.
        /// </summary>
        public static string EToDisplayString(this IDFField field, object owner, ICustomDisplayFormatter formatter)
        {
            return field.EDecimalValueToDisplayString(field.GetValue(owner), formatter);
        }

        /// <summary>
        /// Gives a decimal only for Decimal and Money fields holding a matching value; every other
        /// case gives null.
        /// </summary>
        static decimal? ConvertToDecimal(this IDFFieldCore field, object o)
        {
            switch (field.FieldType.UnWrapNullable().Kind)
            {
                case TypeKind.Decimal:
                    var value1 = o as decimal?;
                    return value1.HasValue ? value1 : null;
                case TypeKind.Money:
                    var value2 = o as IMoney;
                    return value2 != null ? (decimal?)value2.Value : null;
                default:
                    return null;
            }
        }

        public static string EDecimalValueToDisplayString(this IDFField field, object value, ICustomDisplayFormatter formatter)
        {
            // The format string is used only when a formatter is present and enabled, its
            // FormatString is non-empty, and the value converts to a decimal. For example, "0.00"
            // turns 3.5 into "3.50". Otherwise the field's own display text is returned.
            var eValue = field.ConvertToDecimal(value);
            if (formatter != null && eValue != null && formatter.Enabled && !string.IsNullOrEmpty(formatter.FormatString))
                return eValue.Value.ToString(formatter.FormatString);
            else
                return field.ValueToDisplayString(value);
        }

        public static string EValueToDisplayString(this IDFField field, object value, ICustomDisplayFormatter formatter)
        {
            // An enabled formatter takes over entirely; otherwise the field formats the value
            // itself.
            return formatter != null && formatter.Enabled ?
               CustomDisplayFormat(formatter, value) :
               field.ValueToDisplayString(value);
        }

        private static string CustomDisplayFormat(ICustomDisplayFormatter formatter, object value)
        {
            // Expects a format method or a format string.
            Debug.Assert(formatter.FormatMethod != null || !string.IsNullOrEmpty(formatter.FormatString));
            // FormatMethod wins when both are set; otherwise FormatString becomes a format item,
            // e.g. "yyyy-MM-dd" becomes "{0:yyyy-MM-dd}".
            if (formatter.FormatMethod != null)
                return formatter.FormatMethod(value);
            else
                return string.Format("{0:" + formatter.FormatString + "}", value);
        }
    }
}
