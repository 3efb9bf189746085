/*
 * Stores page view state outside the page, keyed by a numeric id from a TempFileUtil. Saved state
 * first lives in the ASP.NET cache for up to five minutes. It is written to a temp file when the
 * cache drops it for any reason other than explicit removal. Loading checks the cache first and
 * then the file, and by default consumes the entry. A process-wide instance set by Init is reached
 * through Current, and state from pages that are not aspx uses a separate path that writes
 * BinaryFormatter files directly.
 */
namespace FendaVan.WebPluginFramework.Pages {
    using Forks.Utils;
    using Forks.Utils.Caching;
    using Forks.Utils.IO;
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Web;
    using System.Web.Caching;
    using System.Web.UI;

    /// <summary>
    /// 管理可以使用其他方式保存的ViewState
    /// </summary>
    public class ViewStateUtil : IDisposable {
        const string KEYPREFIX = "VST_";
        /// <summary>
        /// Held for the life of this instance: it supplies new ids and file names, and Dispose
        /// releases it.
        /// </summary>
        private readonly TempFileUtil mFileUtil;

        public ViewStateUtil(TempFileUtil fileUtil) {
            mFileUtil = fileUtil;
        }
        static ViewStateUtil mCurrent;
        /// <summary>
        /// 取当前的ViewStateUtil
        /// </summary>
        public static ViewStateUtil Current {
            get {
                // Using Current before Init is reported through PCheck with a "not initialized"
                // message.
                PCheck.IsNotNull(mCurrent, "ViewStateUtil还没有初始化");
                return mCurrent;
            }
        }
        public static void Init(ViewStateUtil util) {
            // The previous instance is disposed before being replaced, so its TempFileUtil is
            // released.
            mCurrent.EDispose();
            mCurrent = util;
        }

        internal static string GetKeyForCache(uint pageID) {
            // Example: page id 42 gives the cache key "VST_42".
            return KEYPREFIX  + pageID;
        }

        /// <summary>
        /// 从缓存中读取数据
        /// </summary>
        public object LoadFromPersistenceMedium(uint pageID) {
            return LoadFromPersistenceMedium(pageID, false);
        }
        /// <summary>
        /// 从缓存中读取数据
        /// </summary>
        public object LoadFromPersistenceMedium(uint pageID, bool notRemove) {
            string key = GetKeyForCache(pageID);
            object data;
            // A cache hit is removed unless notRemove is set. On a miss the state is read from the
            // temp file, whose stream LosDeserialize disposes, and the file is deleted unless
            // notRemove is set.
            if (CacheManager.TryGet(key, out data)) {
                if (!notRemove) CacheManager.Remove(key);
            } else {
                data = LosDeserialize(mFileUtil.OpenRead(pageID));
                if (!notRemove) {
                    // 加载后删除对应的文件
                    mFileUtil.RemoveFile(pageID);
                }
            }
            return data;
        }
        /// <summary>
        /// Saves the page view state to the persistence medium. Here we override and save it
        /// in the cache maintained by our application. At this point, we don't store the page
        /// state in the session.
        /// </summary>
        public uint SaveToPersistenceMedium(object o) {
            uint id = mFileUtil.NewID();
            // Serializing into a throwaway stream makes an object that cannot be serialized fail
            // here at save time, rather than later inside the removal callback.
            LosSerialize(new MemoryStream(), o); // test for serializable

            HttpContext.Current.Cache.Add(
                GetKeyForCache(id), o, null,
                DateTime.Now.AddMinutes(5),
                Cache.NoSlidingExpiration,
                CacheItemPriority.Low,
                (k, v, reason) => {
                    // Removed means an explicit Remove call, which discards the state. Expiry or
                    // memory pressure instead spills the object to a file under the same id, so a
                    // later load can still find it.
                    if (reason != CacheItemRemovedReason.Removed)
                        mFileUtil.NewFile(id, (stream) => LosSerialize(stream, v));
                    }
            );

            return id;
        }
        static object LosDeserialize(Stream stream) {
            using (stream) {
                var formatter = new LosFormatter();
                 return formatter.Deserialize(stream);
            }
        }
        static void LosSerialize(Stream stream, object o) {
            // Both serializer helpers dispose the stream they are given.
            using (stream) {
                var formatter = new LosFormatter();
                formatter.Serialize(stream, o);
            }
        }
        public void Remove(uint pageID) {
            // Drops both copies for the id: the cache entry and the file.
            CacheManager.Remove(GetKeyForCache(pageID));
            mFileUtil.RemoveFile(pageID);
        }


        /// <summary>
        /// 将一个非aspx页面的ViewState保存起来
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="ext"></param>
        public uint SaveToPersistenceMediumNotAspx(object obj, string ext) {
            uint id = mFileUtil.NewID();
            // The file name combines the id and the extension, and the directory is created when
            // it is missing.
            string filename = mFileUtil.GetFileName(id, ext);
            var fileObject = new FileInfo(filename);
            var dir = fileObject.Directory;
            if (!dir.Exists) dir.Create();

            using (var stream = FS.OpenWrite(filename)) {
                var serializer = new BinaryFormatter();
                serializer.Serialize(stream, obj);
            }
            return id;
        }

        /// <summary>
        /// 从非aspx中加载ViewState
        /// </summary>
        public object LoadFromPersistenceMediumNotAspx(uint id, string ext, bool notRemove) {
            string filename = mFileUtil.GetFileName(id, ext);
            using (var stream = FS.OpenRead(filename)) {
                var serializer = new BinaryFormatter();
                object r = serializer.Deserialize(stream);
                // The file is deleted after deserializing unless notRemove is set.
                if (!notRemove) FileUtil.SafeDelete(filename);
                return r;
            }
        }

        public void Dispose() {
            mFileUtil.Dispose();
        }

    }
}
