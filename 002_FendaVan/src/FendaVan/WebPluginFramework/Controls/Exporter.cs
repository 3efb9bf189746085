/*
 * Web control that writes an export into a temporary file and then renders a download link to it.
 * Export writes a header with the content type and filename, followed by the exporter's output.
 * The resulting URL is kept in ViewState. OpenStream reads the same two header strings back, in
 * the same order, for the download side. Errors from the exporter go into ErrMessage and are shown
 * in red instead of the link.
 */
using System.Web.UI;
using FendaVan.WebPluginFramework.Exports;
using Forks.Utils.IO;

namespace FendaVan.WebPluginFramework.Controls
{
    public class Exporter : Control
    {
        public string ErrMessage;

        public string Url
        {
            get { return (string)ViewState["Url"]; }
            private set { ViewState["Url"] = value; }
        }

        public void Export(IExporter exporter)
        {
            ErrMessage = string.Empty;

            // The header is written to the raw stream before the exporter gets a SubStream, so the
            // export data follows it. OpenStream depends on that layout.
            uint id = Wpf.TempFileUtil.NewFile(delegate(System.IO.Stream stream)
            {
                ForksBinaryWriter writer = new ForksBinaryWriter(stream);
                writer.Write(exporter.ContentType);
                writer.Write(exporter.Filename);

                try
                {
                    exporter.Export(new SubStream(stream));
                }
                catch (System.Exception ex)
                {
                    // The temp file is still created when the exporter fails. A non-empty
                    // ErrMessage is what suppresses the URL below.
                    ErrMessage = ex.Message;
                }
            });

            if (string.IsNullOrEmpty(ErrMessage))
            {
                // The URL is first set to a page-relative address with the temp file id, then
                // replaced by its client-resolved form.
                this.Url = "ExportDownload.aspx?id=" + id;
                this.Url = ResolveClientUrl(Url);
            }
            else this.Url = string.Empty;
        }

        internal static System.IO.Stream OpenStream(uint id, out string mineType, out string filename)
        {
            System.IO.Stream stream = Wpf.TempFileUtil.OpenRead(id);
            ForksBinaryReader r = new ForksBinaryReader(stream);
            mineType = r.ReadString();
            filename = r.ReadString();
            // Disposing the returned SubStream also disposes the temp-file stream, so the caller
            // owns it and must dispose it.
            return new SubStream(stream, x => stream.Dispose());
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(this.Url))
            {
                writer.AddAttribute("href", this.Url);
                writer.AddAttribute(HtmlTextWriterAttribute.Target, "_blank");
                writer.RenderBeginTag("a");
                writer.Write("下载");
                writer.RenderEndTag();
            }

            if (!string.IsNullOrEmpty(ErrMessage))
            {
                writer.Write("<span style='color:red'>" + ErrMessage + "</span>");
            }

        }
    }
}
