// Stand-in for Forks.Utils.IO.NutFile, a small settings file of "name=value" lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Forks.Utils.IO {

    public class NutFile {

        private readonly Dictionary<string, string> mValues = new Dictionary<string, string>();

        /// <summary>The callers pass null or "" for the name; what it names the calls do not show.</summary>
        public NutFile(string name) {
            Name = name;
        }

        public string Name { get; private set; }

        public static NutFile Parse(TextReader reader) {
            return Parse(reader, null);
        }

        public static NutFile Parse(TextReader reader, string name) {
            var result = new NutFile(name);
            using (var ini = new IniFileReader(reader)) {
                foreach (var pair in ini.ReadPairs()) result.mValues[pair.Key] = pair.Value;
            }
            return result;
        }

        public void SetValue(string key, object value) {
            mValues[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string AsString(string key, string defaultValue) {
            string value;
            return mValues.TryGetValue(key, out value) ? value : defaultValue;
        }

        public string AsString(string key) {
            return AsString(key, null);
        }

        /// <summary>A comma-separated value as its items; empty when the key is missing.</summary>
        public IList<string> AsStringList(string key) {
            return (AsString(key) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(item => item.Trim()).ToList();
        }

        public long AsInt64(string key, long defaultValue) {
            string value;
            return mValues.TryGetValue(key, out value) ? long.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public void Write(TextWriter writer) {
            foreach (var pair in mValues) writer.WriteLine(pair.Key + "=" + pair.Value);
        }
    }
}
