/*
 * Attachment storage that keeps content inside the Attachment itself. Save copies the input stream
 * into Data when Data is null, Delete does nothing, and IsExternal reports false.
 */
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.ExtenalStorages
{
    public partial class DatabaseStorageAdapter : IAttachementExternalStorageAdapter
    {
        public void Save(Attachment attachment)
        {
            if (attachment.Data == null)
            {
                attachment.Data = new byte[attachment.Size];
                attachment.__InputStream.Read(attachment.Data, 0, attachment.Size);
            }
        }

        public void Delete(Attachment attachment)
        {
        }


        public bool IsExternal
        {
            get { return false ; }
        }
    }
}
