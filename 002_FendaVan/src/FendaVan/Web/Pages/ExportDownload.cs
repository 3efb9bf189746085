/*
 * HTTP handler that sends a prepared export to the client as an attachment. The export is picked
 * by the numeric id in the query string and sent with its content type and a UTF-8 URL-encoded
 * file name.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using FendaVan.WebPluginFramework.Controls;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DFXaml2;
using FendaVan.WebPluginFramework;
using Forks.Utils.IO;
using Forks.Utils;
using System.Windows;

namespace FendaVan.Web.Pages
{
	sealed class ExportDownload : IHttpHandler
	{
		#region IHttpHandler Members

		/// <summary>
		/// The handler keeps no fields, so one instance can serve many requests.
		/// </summary>
		public bool IsReusable
		{
			get { return true; }
		}

		public void ProcessRequest(HttpContext context)
		{
			try
			{
				var id = uint.Parse(context.Request.QueryString["id"]);
				string contentType;
				string fileName;
				using (var stream = Exporter.OpenStream(id, out contentType, out fileName))
				{
					context.Response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(fileName, Encoding.UTF8));
					context.Response.ContentType = contentType;
					FileUtil.CopyStream(stream, context.Response.OutputStream);
				}
			}
			catch (Exception ex)
			{
				// A missing or non-numeric id, or a failed open or copy, is only logged under
				// "Exporter". Nothing is rethrown from here.
				new Logger("Exporter").Error(ex.ToString());
			}
		}
		#endregion
	}
}
