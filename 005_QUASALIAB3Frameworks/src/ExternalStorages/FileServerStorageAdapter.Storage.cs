using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.ExtenalStorages;

namespace QUASALIA.B3Frameworks.ExternalStorages
{
    public partial class FileServerStorageAdapter
    {
        /// <summary>
        /// The file can be opened only where the file server's access prefix is set (see GetAccessUrl).
        /// </summary>
        public bool EnableOpen(Attachment attachment)
        {
            return !string.IsNullOrEmpty(new FileServerConfig().AccessPrefix.Value);
        }
    }
}
