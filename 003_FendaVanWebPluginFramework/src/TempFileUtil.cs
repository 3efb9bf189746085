/*
 * Stores numbered temporary files under a folder by splitting each 32-bit id in two: the upper 21
 * bits name a subfolder and the lower 11 bits name the file, so a subfolder holds at most 2048
 * files. The constructor seeds the id counter past every numbered subfolder already present, then
 * claims the folder by writing this application's id into a lock file. NewID hands out ids
 * atomically, NewFile writes through a caller's callback, and OpenRead and RemoveFile find files
 * from the same id. Once Start has run, a timer calls Wipe to delete numbered subfolders that have
 * not been written to for two days.
 */
using System;
using System.IO;
using System.Threading;
using System.Web;
using Forks.Utils;
using Forks.Utils.Collections;
using Forks.Utils.Configuration;
using Forks.Utils.IO;
using Forks.Utils.Timers;
using System.Linq;

namespace FendaVan.WebPluginFramework
{
    public class TempFileUtil : IDisposable
    {
        /// <summary>
        /// The counter is seeded first because that step creates a missing folder, which the lock
        /// file is then written into. mFolder is set only after locking succeeds, and a failed lock
        /// throws out of the constructor.
        /// </summary>
        public TempFileUtil(string folder)
        {
            mIDCounter = InitIDCounter(folder);
            LockFolder(folder);
            mFolder = folder;
        }

        private static int InitIDCounter(string folder)
        {
            if(!FS.DirectoryExists(folder))
            {
                FS.CreateDirectory(folder);
                return 0;
            }
            else
                return InitID(folder);
        }

        /// <summary>
        /// No lock is taken under a Test startup type. The folder may be claimed when the lock file
        /// names this application, holds an older-format value, or cannot be read. Otherwise
        /// another application owns it and a ForksLibException is thrown.
        /// </summary>
        private static void LockFolder(string folder)
        {
            if((Wpf.StartUpType & StartUpType.Test) == StartUpType.Test )
            {
                return;
            }
            string lockfile = Path.Combine(folder, "_tempdir.lock");
            var runningAppId = ReadLockingPid(lockfile);
            if(!IsMySelf(runningAppId) && !IsOldVersion(runningAppId))
            {
                throw new Forks.Utils.ForksLibException(string.Format("无法获取目录{0}的ViewState目录锁，"
                    + "请给每个子系统设置独立的ViewState目录", folder));
            }
            DoLock(lockfile);
        }

        private static bool IsMySelf(string runningAppId)
        {
            return runningAppId == MyAppId;
        }

        private static string MyAppId
        {
            get
            {
                return HttpRuntime.AppDomainAppId;
            }
        }

        private static void DoLock(string lockfile)
        {
            FS.WriteAllText(lockfile, MyAppId.ToString(System.Globalization.CultureInfo.InvariantCulture),
                null, false);
        }

        /// <summary>
        /// Values that parse as an Int32 or start with "Global\" are treated as locks in an older
        /// format, and this application overwrites them.
        /// </summary>
        private static bool IsOldVersion(string runningAppId)
        {
            return IsIntString(runningAppId) || runningAppId.StartsWith("Global\\");
        }

        /// <summary>
        /// A read that fails with FormatException or IOException counts as held by this
        /// application, so the lock is then rewritten.
        /// </summary>
        private static string ReadLockingPid(string lockfile)
        {
            try
            {
                return FS.ReadAllText(lockfile, null, false);
            }
            catch (FormatException)
            {
                return MyAppId;
            }
            catch(IOException)
            {
                return MyAppId;
            }
        }

        /// <summary>
        /// For example, numbered subfolders 0 and 3 give a maxID of 3, so the counter starts at 4
        /// &lt;&lt; 11 = 8192. The first NewID then returns 8193, which lands in a fresh subfolder
        /// 4 as file 1. Names that do not parse as unsigned numbers are ignored.
        /// </summary>
        private static int InitID(string folder)
        {
            var subFolders = FS.GetDirectories(folder);
            var maxID = 0u;
            foreach(var subFolder in subFolders)
            {
                uint tmpID;
                if (uint.TryParse(Path.GetFileName(subFolder), out tmpID) == true)
                {
                    if (tmpID > maxID)
                        maxID = tmpID;
                }
            }
            return (int)ToLevel1(maxID + 1);
        }

        private static Logger mLogger = new Logger("TempFileUtil");

        public uint NewFile(Action<System.IO.Stream> func)
        {
            uint id = NewID();
            NewFile(id, func);
            return id;
        }

        /// <summary>
        /// If the callback throws, the partial file is deleted and the error is only logged, not
        /// rethrown, so NewFile(func) still returns the id.
        /// </summary>
        public virtual void NewFile(uint id, Action<System.IO.Stream> func)
        {
            string fileName = GetFileName(id);
            using (System.IO.Stream outStream = OpenOutStream(fileName))
            {
                try
                {
                    func(outStream);
                }
                catch (Exception e)
                {
                    FileUtil.SafeDelete(fileName);
                    mLogger.Warning(string.Format("对象序列化失败,将不能从文件中重新得到对象:{0}", e));
                }
            }
        }

        /// <summary>
        /// On DirectoryNotFoundException, the id's subfolder is created once and the open is
        /// retried. A second failure is rethrown.
        /// </summary>
        private static System.IO.Stream OpenOutStream(string filename)
        {
            var hasCreated = false;
            Stream stream;
            while (true)
            {
                try
                {
                    PCheck.Assert(!FS.FileExists(filename));
                    stream = FS.OpenWrite(filename, 4096, false);
                }
                catch (DirectoryNotFoundException)
                {
                    if (hasCreated == false)
                    {
                        hasCreated = true;
                        FS.CreateDirectory(Path.GetDirectoryName(filename));
                        continue;
                    }
                    else
                    {
                        throw;
                    }
                }
                break;
            }
            return stream;
        }

        protected string GetFileName(UInt32 fid)
        {
            return GetFileName(fid, "vt");
        }
        private static string ToInvariantString(uint id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// For example, id 8193 has level 1 equal to 4 and level 2 equal to 1, which gives
        /// mFolder\4\1.vt with the default extension.
        /// </summary>
        internal string GetFileName(UInt32 fid, string ext)
        {
            return Path.Combine(mFolder, ToInvariantString(GetLevel1(fid)),
                ToInvariantString(GetLevel2(fid)) + "." + ext);
        }

        public virtual System.IO.Stream OpenRead(UInt32 fid)
        {
            return FS.OpenRead(GetFileName(fid), false, 4096);
        }

        private static uint GetLevel1(UInt32 fid)
        {
            return (fid & 0xFFFFF800) >> 11;
        }

        private static uint GetLevel2(UInt32 fid)
        {
            return fid & 2047u;
        }

        private static uint ToLevel1(uint id)
        {
            return id << 11;
        }

        public void Start()
        {
            PCheck.IsNull(mTimer);
            mTimer = TimerUtil.New("TempFileUtil", new Action(() => Wipe()), 98000, 3600000, false);
        }

        protected virtual void Wipe()
        {
            var timeoutDirs = FS.GetDirectories(mFolder).Where(IsViewStateSubDir)
                .Where(IsTwoDaysAgo);
            timeoutDirs.EForEach(FileUtil.SafeDeleteDirectory);
        }

        /// <summary>
        /// Only the whole Days part of the elapsed time counts, so a folder last written 47 hours
        /// ago is kept.
        /// </summary>
        private static bool IsTwoDaysAgo(string folder)
        {
            return (DateTimeService.Now - FS.GetLastWriteTime(folder)).Days >= 2;
        }

        private static bool IsViewStateSubDir(string folder)
        {
            return IsIntString(PathUtil.GetLastPart(folder));
        }

        private static bool IsIntString(string s)
        {
            Int32 dummy;
            return Int32.TryParse(s, out dummy);
        }

        public void Dispose()
        {
            mTimer.EDispose();
        }
        /// <summary>
        /// Interlocked.Increment keeps ids unique across concurrent callers, and the int counter is
        /// cast to uint when returned.
        /// </summary>
        public uint NewID()
        {
            return (uint)Interlocked.Increment(ref mIDCounter);
        }

        public virtual void RemoveFile(uint pageID)
        {
            Forks.Utils.IO.FileUtil.SafeDelete(GetFileName(pageID));
        }

        private int mIDCounter;

        private readonly string mFolder;

        private ITimer mTimer;
    }
}
