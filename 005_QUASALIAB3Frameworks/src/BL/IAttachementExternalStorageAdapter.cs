/*
 * Contract for an attachment storage backend. It saves and deletes attachments, produces access
 * and download URLs, decides whether an attachment may be opened, and reports whether it is
 * external and its storage type.
 */
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.BL
{
    public interface IAttachementExternalStorageAdapter
    {
        void Save(Attachment attachement);

        void Delete(Attachment attachment);

        string GetAccessUrl(Attachment attachemt);

        string GetDownloadUrl(Attachment attachment);

        bool EnableOpen(Attachment attachment);

        bool IsExternal { get; }

        string ExternalStorageType { get; }
    }
}
