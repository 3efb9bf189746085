/*
 * Shows the Monday-to-Sunday week that contains Date, with previous and next links that post back.
 * RaisePostBackEvent moves Date by seven days and then raises changed. Date lives in view state,
 * and nothing renders while it is null.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FendaVan.WebControls2
{
    public class WeekSelect : Control, IPostBackEventHandler
    {
        public DateTime? Date
        {
            get
            {
                return (DateTime?)ViewState["Date"];
            }
            set
            {
                ViewState["Date"] = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!Date.HasValue)
                return;
            var day = Date.Value;
            // DayOfWeek counts Sunday as 0, so subtracting 1 gives the number of days since
            // Monday, with Sunday mapped to 6. For example, Wednesday (3) gives 2, so the week
            // starts two days earlier.
            var week = (int)day.DayOfWeek - 1;
            if (week < 0)
            {
                week = 6;
            }
            //当前周
            day = day.AddDays(-1 * week);
            // end is the Sunday six days after the Monday.
            var end = day.AddDays(6);

            writer.Write("<h2>");
            var prev = string.Format("<a href=\"javascript:{0}\">上一周</a>",
                Page.ClientScript.GetPostBackEventReference(this, "prev"));
            var next = string.Format(" <a href=\"javascript:{0}\">下一周</a>",
                Page.ClientScript.GetPostBackEventReference(this, "next"));
            writer.Write(prev);
            writer.Write(string.Format(" {0:yyyy-MM-dd}到{1:yyyy-MM-dd}", day, end));
            writer.Write(next);
            writer.Write("</h2>");
        }

        public event EventHandler changed;

        public void RaisePostBackEvent(string eventArgument)
        {
            switch (eventArgument)
            {
                case "prev":
                    // Date.Value throws if Date is null; the links that send these arguments are
                    // rendered only when Date has a value.
                    Date = Date.Value.AddDays(-7);
                    break;
                case "next":
                    Date = Date.Value.AddDays(7);
                    break;
                default:
                    // Any argument other than prev or next throws.
                    throw new Exception();
            }

            if (changed != null)
            {
                changed(this, EventArgs.Empty);
            }
        }
    }
}
