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
