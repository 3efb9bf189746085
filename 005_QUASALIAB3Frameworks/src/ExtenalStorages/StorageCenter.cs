/*
 * Chooses where attachments are stored. A static registry maps each adapter's ExternalStorageType
 * to the adapter, and the static constructor seeds it with FileServerStorageAdapter. A separate
 * DatabaseStorageAdapter is used when no storage name is configured. CreateDefaultAdapter reads
 * B3FrameworksConfig.AttachmentStorageName on each call and throws if the name is set but not
 * registered.
 */
using System;
using System.Collections.Generic;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;

namespace QUASALIA.B3Frameworks.ExtenalStorages
{
    public static class StorageCenter
    {
        private static Dictionary<string, IAttachementExternalStorageAdapter> mDic = new Dictionary<string, IAttachementExternalStorageAdapter>();
        static StorageCenter()
        {
            RegisterAdapter(new QUASALIA.B3Frameworks.ExternalStorages.FileServerStorageAdapter ());
        }

        private static IAttachementExternalStorageAdapter DatabaseAdapter = new DatabaseStorageAdapter();

        public static void RegisterAdapter(IAttachementExternalStorageAdapter adapter)
        {
            // Registering a second adapter with the same ExternalStorageType throws from
            // Dictionary.Add.
            mDic.Add(adapter.ExternalStorageType, adapter);
        }

        public static IAttachementExternalStorageAdapter GetAdapter(string name)
        {
            // An unknown name throws KeyNotFoundException here, unlike the custom message in
            // CreateDefaultAdapter.
            return mDic[name];
        }

        public static IAttachementExternalStorageAdapter CreateDefaultAdapter()
        {
            var config = new B3FrameworksConfig();
            if (string.IsNullOrEmpty(config.AttachmentStorageName.Value))
            {
                return DatabaseAdapter;
            }
            else
            {
                IAttachementExternalStorageAdapter result;
                if (mDic.TryGetValue(config.AttachmentStorageName.Value, out result))
                {
                    return result;
                }
                else
                {
                    throw new Exception(string.Format("系统中不存在名称为{0}的附件外部存储方案", config.AttachmentStorageName.Value));
                }
            }
        }
    }
}
