/*
 * Renders the control tree from doCreateControl to an HTML string the first time a report asks for
 * it. Every later call returns a new LiteralControl holding that same stored string, so the
 * underlying controls are built only once.
 */
using System.Text;
using System.Web.UI;
using System.IO;

namespace FendaVan.WebControls2.BillReports
{
    /// <summary>
    /// CacheableBand是经常会在程序启动的时候创建并一直Cache起来使用的，所以其中绝对不能出现Page，Control等对象，
    /// 因为它可能无法Dispose,造成程序运行
    /// </summary>
    public abstract class CacheableBand:Band
    {
        string mHtml;

        /// <summary>
        /// Sealed so that subclasses supply content only through doCreateControl and cannot bypass
        /// the HTML cache.
        /// </summary>
        internal sealed override Control CreateControls(BillReport report)
        {
            if (mHtml == null)
            {
                Control c = doCreateControl(report);

                StringBuilder sb = new StringBuilder();
                using (HtmlTextWriter writer = new HtmlTextWriter(new StringWriter(sb)))
                {
                    c.RenderControl(writer);
                }

                mHtml = sb.ToString();
            }

            return new LiteralControl(mHtml);
        }
        internal abstract Control doCreateControl(BillReport report);
    }
}
