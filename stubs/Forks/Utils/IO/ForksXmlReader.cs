// Stand-in for Forks.Utils.IO.ForksXmlReader, a reader over an XmlReader's elements and attributes.
using System;
using System.Collections.Generic;
using System.Xml;

namespace Forks.Utils.IO {

    public class ForksXmlReader : IDisposable {

        private readonly XmlReader mReader;

        public ForksXmlReader(XmlReader reader) {
            mReader = reader;
        }

        /// <summary>The attribute of the current element, or null.</summary>
        public string this[string name] {
            get { return mReader.GetAttribute(name); }
        }

        /// <summary>
        /// Calls <paramref name="parseItem"/> on each child element of the current element (which must move past
        /// the child), then moves past the current element.
        /// </summary>
        public IEnumerable<T> ParseItems<T>(Func<ForksXmlReader, T> parseItem) {
            var items = new List<T>();
            mReader.MoveToContent();
            if (mReader.IsEmptyElement) {
                mReader.Read();
                return items;
            }
            mReader.Read();
            while (mReader.MoveToContent() == XmlNodeType.Element) {
                items.Add(parseItem(this));
            }
            mReader.ReadEndElement();
            return items;
        }

        public void Skip() {
            mReader.Skip();
        }

        public void Dispose() {
            mReader.Dispose();
        }
    }
}
