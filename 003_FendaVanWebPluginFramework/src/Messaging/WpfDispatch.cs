/*
 * Connects the messaging dispatcher to the framework. Before each message is processed,
 * WpfDispatch sets up the business context and the current user. WpfDispatchService stores, for
 * each sender, the ID of the last message received from the queue in a file in the "run" directory
 * under the configuration folder.
 */
using System;
using System.Collections.Generic;

namespace FendaVan.WebPluginFramework.Messaging
{
    using Forks.EnterpriseServices.Messaging;
    using Forks.Utils;
    using System.IO;

    sealed class WpfDispatch : Dispatch
    {
        public Action<Guid> UserCheckIn;
        public WpfDispatch()
            : base(new WpfDispatchService())
        {
        }

        public WpfDispatch(Switch sw)
            : base(new WpfDispatchService(), sw)
        {
        }

        /// <summary>
        /// Keeps the current context when it is already a BLContextImpl. The message's UserID must
        /// parse as a Guid, which is looked up in the users cache, and the UserCheckIn callback
        /// then receives that user's tag.
        /// </summary>
        protected override void BeforeProcess(Message msg)
        {
            if(!(BLContext.Current is BLContextImpl))
                BLContext.Current = new BLContextImpl();
            BLContext.User = WebPluginFramework.Wpf.UsersCache.GetByTag(new Guid(msg.UserID));
            BLContext.ClientSoftware = msg.Sender;
            UserCheckIn.ESafeCall(BLContext.User.UserTag);
        }
    }
    sealed class WpfDispatchService : IDispatchService
    {
        /// <summary>
        /// If the run directory is missing, it is created once and the write is retried; a second
        /// DirectoryNotFoundException is rethrown instead of looping.
        /// </summary>
        public void UpdateLastReceivedQueueMessageID(string sender, string tag)
        {
            bool hasResetDir = false;
            while (true)
            {
                try
                {
                    Forks.Utils.IO.FS.WriteAllText(GetFilename(sender), tag, null, false);
                }
                catch (DirectoryNotFoundException)
                {
                    if (hasResetDir)
                        throw;
                    Forks.Utils.IO.FS.CreateDirectory(RunDirectory);
                    hasResetDir = true;
                    continue;
                }
                break;
            }
        }
        private static string RunDirectory
        {
            get { return Path.Combine(Wpf.Settings.ConfigFolder, "run"); }
        }
        
        /// <summary>
        /// Builds the full path and rejects a sender whose name would put the file outside the run
        /// directory, for example one containing "..\" segments. Ending the prefix with a separator
        /// stops a sibling folder such as "run2" from passing the check.
        /// </summary>
        private static string GetFilename(string sender)
        {
            string runDirectory = Path.GetFullPath(RunDirectory);
            string filename = Path.GetFullPath(Path.Combine(runDirectory, "Last-Received-Queue-MessageID-" + sender));
            string prefix = runDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            if (!filename.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid sender name: " + sender, "sender");
            return filename;
        }
        /// <summary>
        /// A missing directory or file means nothing has been recorded for this sender yet, so null
        /// is returned.
        /// </summary>
        public string GetLastReceivedQueueMessageID(string sender)
        {
            try
            {
                return Forks.Utils.IO.FS.ReadAllText(GetFilename(sender), null, false);
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }
    }
}
