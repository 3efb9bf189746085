/*
 * A timer task that moves attachment bytes stored in the database into the configured external
 * storage, one attachment at a time. It fails immediately when the default adapter is not
 * external. Otherwise it repeatedly loads an attachment with IsExternal false, gives its bytes to
 * the adapter through __InputStream, marks it external, clears Data and saves it in its own
 * transaction.
 */
using System;
using System.IO;
using FendaVan.WebPluginFramework.TimerTasks;
using QUASALIA.B3Frameworks.ExtenalStorages;
using QUASALIA.B3Frameworks.BO;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;
using QUASALIA.B3Frameworks.BL;

namespace QUASALIA.B3Frameworks.TimerTasks
{
    public class AttachmentMigrateToExternalTask : ITimerTask
    {
        public void Execute()
        {
            Attachment attachment;
            IAttachementExternalStorageAdapter adapter = StorageCenter.CreateDefaultAdapter();
            if (!adapter.IsExternal)
            {
                throw new Exception("当前系统并没有在外部存储附件");
            }

            // The loop ends only when the query finds no internal attachment left; each saved
            // attachment is marked IsExternal, so it drops out of the next query. If Save throws,
            // the exception leaves Execute, and attachments already migrated stay committed.
            while (TryGetInternalAttachment(out attachment))
            {
                // The stream wraps the stored bytes only for the Save call and is disposed
                // afterwards.
                using (var stream = new MemoryStream(attachment.Data))
                {
                    attachment.__InputStream = stream;
                    adapter.Save(attachment);
                }

                attachment.IsExternal = true;
                attachment.ExternalStorageType = adapter.ExternalStorageType;
                // Data is cleared only after Save returns, so the bytes are dropped from the
                // database only once the external copy has been written.
                attachment.Data = null;

                using (var context = new TransactionContext())
                {
                    context.Session.Update(attachment);
                    context.Commit();
                }
            }
        }

        private static bool TryGetInternalAttachment(out Attachment attachment)
        {
            var dom = new DmoQuery(typeof(Attachment));
            dom.Where.Conditions.Add(DQCondition.EQ("IsExternal", false));
            // Top(1) loads a single attachment per iteration, so only one attachment's data is
            // held in memory at a time.
            dom.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);
            attachment = dom.EExecuteScalar<Attachment>();
            return attachment != null;
        }

        public string Name
        {
            get { return "附件迁移到外部存储"; }
        }
    }
}
