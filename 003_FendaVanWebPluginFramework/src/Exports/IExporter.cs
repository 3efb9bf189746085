/*
 * Describes an exporter that writes its content into a stream supplied by the caller and reports a
 * file name and content type for it. Mimes holds the MIME strings such exporters can return.
 */
using System.IO;

namespace FendaVan.WebPluginFramework.Exports
{
    public interface IExporter
    {
        string Filename { get; }
        string ContentType { get; }

        void Export(Stream stream);
    }

    public static class Mimes
    {
        public const string Excel = "application/vnd.ms-excel";
        public const string PlainText = "text/plain";
        public const string JavaScript = "text/javascript";
        public const string OctetStream = "application/octet-stream";
        public const string Xml = "text/xml";
        public const string Png = "image/png";
        public const string Jpeg = "image/jpeg";
        public const string Gif = "image/gif";
    }
}
