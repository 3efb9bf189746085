// Stand-in for the Forks entry tree (Forks.EnterpriseServices.Ert): typed data kept under '/'-separated paths.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Forks.EnterpriseServices.Ert {

    public sealed class Entry {

        private readonly Dictionary<string, Entry> mChildren = new Dictionary<string, Entry>();

        private Entry(string type, object data) {
            Type = type;
            Data = data;
        }

        public static Entry CurrentRoot { get; } = new Entry(null, null);

        public string Type { get; private set; }

        public object Data { get; private set; }

        public void SetData(object data) {
            Data = data;
        }

        public bool PathExist(string path) {
            Entry entry;
            return TryGetPath(path, out entry);
        }

        public bool TryGetPath(string path, out Entry entry) {
            entry = this;
            lock (CurrentRoot) {
                foreach (var name in Split(path)) {
                    if (!entry.mChildren.TryGetValue(name, out entry)) {
                        return false;
                    }
                }
            }
            return true;
        }

        public Entry GetPath(string path) {
            Entry entry;
            if (!TryGetPath(path, out entry)) {
                throw new KeyNotFoundException("ert path \"" + path + "\" not found");
            }
            return entry;
        }

        /// <summary>Creates the entry at <paramref name="path"/> below <paramref name="root"/>, with the folders above it.</summary>
        public static Entry CreateEntry(string path, Entry root, object data, string type) {
            var names = Split(path);
            if (names.Length == 0) {
                throw new ArgumentException("empty ert path");
            }
            lock (CurrentRoot) {
                var parent = root;
                for (int i = 0; i < names.Length - 1; i++) {
                    Entry child;
                    if (!parent.mChildren.TryGetValue(names[i], out child)) {
                        parent.mChildren.Add(names[i], child = new Entry(null, null));
                    }
                    parent = child;
                }
                var last = names[names.Length - 1];
                if (parent.mChildren.ContainsKey(last)) {
                    throw new InvalidOperationException("ert path \"" + path + "\" already exists");
                }
                var entry = new Entry(type, data);
                parent.mChildren.Add(last, entry);
                return entry;
            }
        }

        private static string[] Split(string path) {
            return (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    /// <summary>The version of the models the server hands out; it rises whenever one is saved.</summary>
    public static class ServerInfo {

        private static int mVersion;

        public static void Inc() {
            Interlocked.Increment(ref mVersion);
        }
    }

    /// <summary>Puts a class at this path below the system's root instead of at its plugin and namespace path.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ErtPathAttribute : Attribute {
        public ErtPathAttribute(string path) { Path = path; }
        public string Path { get; private set; }
    }
}
