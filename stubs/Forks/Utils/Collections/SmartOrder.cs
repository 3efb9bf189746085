// Stand-in for Forks.Utils.Collections.SmartOrder: orders items by how often they were chosen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Forks.Utils.Collections {

    public class SmartOrder {

        private readonly Dictionary<string, int> mHits = new Dictionary<string, int>();

        public void Hit(string key) {
            lock (mHits) {
                int hits;
                mHits.TryGetValue(key, out hits);
                mHits[key] = hits + 1;
                Dirty = true;
            }
        }

        /// <summary>Whether a hit came since the last Save or Load.</summary>
        public bool Dirty { get; private set; }

        /// <summary>The hits as text, one "count&lt;TAB&gt;key" line per item.</summary>
        public string Save() {
            lock (mHits) {
                Dirty = false;
                return string.Join("\n", mHits.Select(p => p.Value + "\t" + p.Key));
            }
        }

        /// <summary>Takes the hits back from the text Save made.</summary>
        public void Load(string text) {
            lock (mHits) {
                mHits.Clear();
                foreach (var line in (text ?? "").Split('\n')) {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) mHits[line.Substring(tab + 1)] = int.Parse(line.Substring(0, tab));
                }
                Dirty = false;
            }
        }

        /// <summary>Puts the most chosen items first; items chosen as often keep their order.</summary>
        public void Sort<T>(List<T> items, Func<T, string> keySelector) {
            lock (mHits) {
                var sorted = items.Select((item, i) => new { item, i, hits = Hits(keySelector(item)) })
                    .OrderByDescending(x => x.hits).ThenBy(x => x.i).Select(x => x.item).ToList();
                items.Clear();
                items.AddRange(sorted);
            }
        }

        private int Hits(string key) {
            int hits;
            return key != null && mHits.TryGetValue(key, out hits) ? hits : 0;
        }
    }
}
