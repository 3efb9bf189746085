// Stand-in for the Forks file helpers (Forks.Utils.IO): FS and FileUtil.
using System.IO;
using System.Text;

namespace Forks.Utils.IO {

    public static class FS {

        public static Stream OpenRead(string path, bool shareWrite, int bufferSize) {
            return new FileStream(path, FileMode.Open, FileAccess.Read, shareWrite ? FileShare.ReadWrite : FileShare.Read, bufferSize);
        }

        /// <summary>Reads the rest of <paramref name="stream"/> and closes it; a null encoding is detected from the byte order mark (UTF-8 without one).</summary>
        public static string ReadAllText(Stream stream, Encoding encoding) {
            using (var reader = new StreamReader(stream, encoding ?? Encoding.UTF8, true)) {
                return reader.ReadToEnd();
            }
        }

        public static bool FileExists(string path) {
            return File.Exists(path);
        }
    }

    public static class FileUtil {

        public static void CopyStream(Stream source, Stream target) {
            source.CopyTo(target);
        }
    }
}
