// Stand-in for the Forks path and text-file readers (Forks.Utils.IO): PathUtil, LineReader, IniFileReader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Forks.Utils.IO {

    public static class PathUtil {

        /// <summary>The last part of a path (the file or folder name).</summary>
        public static string GetLastPart(string path) {
            return Path.GetFileName(path.TrimEnd('/', '\\'));
        }
    }

    /// <summary>Reads a text file line by line.</summary>
    public sealed class LineReader : IDisposable, IEnumerable<string> {

        private readonly StreamReader mReader;

        public LineReader(string path, Encoding encoding, bool shareWrite) {
            mReader = new StreamReader(FS.OpenRead(path, shareWrite), encoding);
        }

        /// <summary>Every caller passes false for the flag, whose meaning the calls do not show.</summary>
        public LineReader(StreamReader reader, bool flag) {
            if (flag) throw new NotImplementedException("LineReader with the flag set");
            mReader = reader;
        }

        public IEnumerator<string> GetEnumerator() {
            string line;
            while ((line = mReader.ReadLine()) != null) yield return line;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public void Dispose() {
            mReader.Dispose();
        }
    }

    /// <summary>Reads "key=value" lines; blank lines and lines starting with ';' or '#' are skipped.</summary>
    public sealed class IniFileReader : IDisposable {

        private readonly TextReader mReader;

        public IniFileReader(TextReader reader) {
            mReader = reader;
        }

        public IEnumerable<KeyValuePair<string, string>> ReadPairs() {
            string line;
            while ((line = mReader.ReadLine()) != null) {
                line = line.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
                int i = line.IndexOf('=');
                if (i < 0) throw new ForksLibException("bad line '{0}'", line);
                yield return new KeyValuePair<string, string>(line.Substring(0, i).Trim(), line.Substring(i + 1).Trim());
            }
        }

        public void Dispose() {
            mReader.Dispose();
        }
    }
}
