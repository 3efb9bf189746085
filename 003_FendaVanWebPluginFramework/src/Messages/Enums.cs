/*
 * Message content-type strings, with NoWarn internal to this assembly, and a MessageType enum
 * holding only Warning.
 */
namespace FendaVan.WebPluginFramework.Messages
{
    public static class ContentType
    {
        public const string PlainText = "text/plain";
        public const string DFDataTable = "df/table";
        internal const string NoWarn = "application/nowarn";
    }

    public enum MessageType
    {
        Warning
    }
}
