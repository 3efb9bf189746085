// Stand-in for the Forks file helpers (Forks.Utils.IO): FS and FileUtil.
using System;
using System.IO;
using System.Text;

namespace Forks.Utils.IO {

    public static class FS {

        public static string[] GetFiles(string folder, string pattern, SearchOption option) {
            return Directory.GetFiles(folder, pattern, option);
        }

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

        public static Stream OpenRead(string path) {
            return OpenRead(path, false);
        }

        public static Stream OpenRead(string path, bool shareWrite) {
            return OpenRead(path, shareWrite, 4096);
        }

        public static Stream OpenWrite(string path) {
            return OpenWrite(path, 4096, false);
        }

        public static string ReadAllText(string path) {
            return ReadAllText(path, null, false);
        }

        public static void WriteAllText(string path, string text) {
            WriteAllText(path, text, null, false);
        }

        public static Stream OpenWrite(string path, int bufferSize, bool append) {
            return new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.Read, bufferSize);
        }

        /// <summary>The file's text (a null encoding is detected from the byte order mark, UTF-8 without one); with emptyIfMissing, "" for a file that is not there.</summary>
        public static string ReadAllText(string path, Encoding encoding, bool emptyIfMissing) {
            if (emptyIfMissing && !File.Exists(path)) return string.Empty;
            return ReadAllText(OpenRead(path), encoding);
        }

        public static void WriteAllText(string path, string text, Encoding encoding, bool append) {
            using (var writer = new StreamWriter(OpenWrite(path, 4096, append), encoding ?? new UTF8Encoding(false))) {
                writer.Write(text);
            }
        }

        public static TextReader OpenReader(string path) {
            return new StreamReader(OpenRead(path), Encoding.UTF8, true);
        }

        public static byte[] ReadAllBytes(string path) {
            return File.ReadAllBytes(path);
        }

        public static string[] GetFiles(string folder, string pattern) {
            return Directory.GetFiles(folder, pattern);
        }

        public static string[] GetDirectories(string folder) {
            return Directory.GetDirectories(folder);
        }

        public static bool DirectoryExists(string path) {
            return Directory.Exists(path);
        }

        public static void CreateDirectory(string path) {
            Directory.CreateDirectory(path);
        }

        public static void DeleteFile(string path) {
            File.Delete(path);
        }

        public static DateTime GetLastWriteTime(string path) {
            return Directory.Exists(path) ? Directory.GetLastWriteTime(path) : File.GetLastWriteTime(path);
        }
    }

    public static class FileUtil {

        public static void CopyStream(Stream source, Stream target) {
            source.CopyTo(target);
        }

        /// <summary>Deletes the file if it is there; a failure is left alone.</summary>
        public static void SafeDelete(string path) {
            try {
                File.Delete(path);
            } catch (IOException) {
            } catch (UnauthorizedAccessException) {
            }
        }

        public static void SafeDeleteDirectory(string path) {
            try {
                Directory.Delete(path, true);
            } catch (IOException) {
            } catch (UnauthorizedAccessException) {
            }
        }

        /// <summary>Sets the file's last write time to now.</summary>
        public static void Touch(string path) {
            File.SetLastWriteTime(path, DateTime.Now);
        }
    }
}
