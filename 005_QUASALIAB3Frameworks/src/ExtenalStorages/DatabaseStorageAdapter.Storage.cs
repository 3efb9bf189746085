using FendaVan.WebPluginFramework;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.ExtenalStorages
{
    /// <summary>
    /// The content stays in the Attachment row; the attachment page serves it by ID.
    /// </summary>
    public partial class DatabaseStorageAdapter
    {
        public string GetAccessUrl(Attachment attachment)
        {
            return WpfPageUrl.ToGlobal("~/Tools/ViewAttachment.aspx?ID=" + attachment.ID);
        }

        public string GetDownloadUrl(Attachment attachment)
        {
            return GetAccessUrl(attachment);
        }

        public bool EnableOpen(Attachment attachment)
        {
            return true;
        }

        public string ExternalStorageType
        {
            get { return "Database"; }
        }
    }
}
