/*
 * An ASP.NET control that embeds the Open Flash Chart SWF and feeds it JSON. OnInit registers
 * swfobject.js. RenderControl writes output only when JsonData is non-empty: a div named by
 * ClientID, a script function returning the JSON, and a swfobject.embedSWF call that passes that
 * function's name as "get-data". It also defines save_image, which posts the chart's image to an
 * OfcService page and opens a download page. When Chart is set, JsonData is rebuilt from it on
 * every read.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Reflection;
using Forks.EnterpriseServices;
using Forks.Utils;

namespace FendaVan.WebControls2.OpenFlashCharts
{
    public class OpenFlashChart : Control, INamingContainer
    {
        /// <summary>
        /// URL of the SWF embedded in this assembly, resolved once per control instance.
        /// </summary>
        private readonly string mSWFFile = TSWebResource.GetUrl(
                                        "FendaVan.WebControls2.OpenFlashCharts.open-flash-chart.swf",
                                         typeof(OpenFlashChart).Assembly);

        private string mJsonData;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Util.RegisterJavaScript(Page, "swfobject.js");
        }

        public override void RenderControl(HtmlTextWriter writer)
        {
            if (string.IsNullOrEmpty(JsonData) == false)
            {
                StringBuilder html = new StringBuilder();
                html.AppendFormat("<div id=\"{0}\">", ClientID);
                html.AppendLine("</div>");
                html.AppendLine("<script type=\"text/javascript\">");

                html.AppendFormat("function get_{0}_data()", ClientID);
                html.Append("{");
                // JavaScriptStringEncode escapes quotes and line breaks, so the JSON stays valid
                // inside the single-quoted literal.
                html.AppendFormat("return '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(JsonData));
                html.Append("}");

                // The millisecond timestamp makes each page load request a different SWF URL. The
                // "&" means mSWFFile is expected to already carry a query string.
                html.AppendFormat("var {0}_swfurl= \"{1}&uuid=\"+new Date().getTime();", ClientID, mSWFFile);
                // Width and Height are inserted as given, so values such as "100%" or "400" pass
                // straight to swfobject.
                html.AppendFormat("swfobject.embedSWF({0}_swfurl, \"{0}\", \"{1}\", \"{2}\",\"9.0.0\", \"expressInstall.swf\",", ClientID, Width, Height);
                html.Append("{\"get-data\":\"");
                html.AppendFormat("get_{0}_data", ClientID);
                html.Append("\"");
                // The "loading" option is added only for a non-empty message; otherwise the
                // options object holds just "get-data".
                if (!string.IsNullOrEmpty(LoadingMsg))
                {
                    html.AppendFormat(",\"loading\":\"{0}\"", System.Web.HttpUtility.JavaScriptStringEncode(LoadingMsg));
                }
                //end the options
                html.Append("});");


                // For a 13-digit millisecond timestamp, substr(3, 13) keeps its last 10 digits,
                // and that value pairs the posted image with the download request.
                html.AppendLine(@"
function save_image() {
    var struid = new Date().getTime().toString().substr(3, 13);
    $.post(""{OfcService}"", { Image: $('#{ClientID}')[0].get_img_binary(), uid: struid });
    window.open(""{DownLoadOfcImage}?uid="" + struid+""&name=""+ encodeURI('{Name}'), 'Image');
}".Replace("{ClientID}", ClientID)
 .Replace("{OfcService}",AspUtil.ToGlobal("~/WebControls/OpenFlashChart_/OfcService.aspx"))
 .Replace("{DownLoadOfcImage}", AspUtil.ToGlobal("~/WebControls/OpenFlashChart_/DownLoadOfcImage.aspx"))
 .Replace("{Name}", System.Web.HttpUtility.JavaScriptStringEncode(Name))
                    );

                html.AppendLine("</script>");
                writer.Write(html.ToString());
            }
            // Runs even when nothing was written above, so child rendering never depends on
            // JsonData.
            base.RenderControl(writer);
        }

        public string JsonData
        {
            get
            {
                // A non-null Chart overrides any string assigned through the setter, because every
                // read re-serializes and stores the result. RenderControl reads this property
                // twice, so the chart is serialized twice per render.
                if (Chart != null)
                    mJsonData = FendaVan.WebControls2.Json.Serializer.Serialize(Chart);
                return mJsonData;
            }
            set
            {
                mJsonData = value;
            }
        }

        /// <summary>
        /// The title text used as the file name in save_image, or empty when there is no Chart or
        /// Title.
        /// </summary>
        public string Name
        {
            get
            {
                if (Chart != null && Chart.Title != null)
                    return Chart.Title.Text;
                else
                    return string.Empty;
            }
        }

        public Chart Chart
        {
            get;
            set;
        }

        public string Width
        {
            get;
            set;
        }

        public string Height
        {
            get;
            set;
        }

        public string LoadingMsg
        {
            get;
            set;
        }
    }
}
