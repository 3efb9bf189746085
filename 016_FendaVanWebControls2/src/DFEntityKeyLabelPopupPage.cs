/*
 * Debug page that decodes an entity key from the ID query string and lists its type ID, entity
 * class, sequence number and raw encoding.
 */
using System.Web.UI.HtmlControls;
using System.Text;
using Forks.EnterpriseServices;
using Forks.Utils;
using System.Data;

namespace FendaVan.WebControls2
{
    public class DFEntityKeyLabelPopupPage : WebServerPage
    {

        protected override void InitForm(HtmlForm form)
        {
            // Query string lookups ignore case, so the 'id' parameter written by DFEntityKeyLabel
            // is found. A missing or non-numeric value makes long.Parse throw.
            var rt = EntityKey.FromInt64(long.Parse(Request.QueryString["ID"]));

            var sb = new StringBuilder();
            sb.Append("DFEntityKeyLabel的调试弹出页面，请给DmoTypeID为")
                .Append(rt.DmoTypeID)
                .Append("的实体类配置显示页面<br/>");

            sb.Append(rt.DmoTypeID).Append("对应的实体类: ");
            try
            {
                sb.Append(rt.EntityClass.FullName);
            }
            catch
            {
                // If the entity class cannot be resolved, a placeholder is written instead of
                // failing the page.
                sb.Append("<i>无法确定</i>");
            }
            sb.Append("<br/>");

            sb.Append("实体类序号: ");
            sb.Append(rt.No);
            sb.Append("<br/>");

            sb.Append("EntityKey编码: ");
            sb.Append(rt.ToInt64());
            sb.Append(" (0x");
            // The encoding appears in decimal and hexadecimal, e.g. 255 (0xFF).
            sb.Append(rt.ToInt64().ToString("X"));
            sb.Append(")");
            AddLiteral(form, sb.ToString());
        }
    }
}
