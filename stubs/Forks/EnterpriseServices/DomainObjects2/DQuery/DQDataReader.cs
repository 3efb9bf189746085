// Stand-in for Forks.EnterpriseServices.DomainObjects2.DQuery.IDQDataReader: the rows of a query, as values of the columns' CLR types.
using System;
using System.Linq;
using Mono.Data.Sqlite;

namespace Forks.EnterpriseServices.DomainObjects2.DQuery {

    public interface IDQDataReader : IDisposable {
        bool Read();
        /// <summary>The value of the column in the current row: null for NULL, else of the column's CLR type.</summary>
        object this[int index] { get; }
        object this[string name] { get; }
        int FieldCount { get; }
        string GetName(int index);
        void Close();
    }

    internal sealed class DQDataReader : IDQDataReader {

        private readonly SqliteDataReader mReader;
        private readonly Type[] mTypes;
        private readonly string[] mNames;

        internal DQDataReader(SqliteDataReader reader, Type[] types, string[] names) {
            mReader = reader;
            mTypes = types;
            mNames = names;
        }

        public bool Read() {
            return mReader.Read();
        }

        public object this[int index] {
            get {
                var type = mTypes != null && index < mTypes.Length ? mTypes[index] : typeof(object);
                return DbValue.To(mReader.GetValue(index), type ?? typeof(object), false);
            }
        }

        public object this[string name] {
            get {
                int index = Array.FindIndex(mNames, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                return index >= 0 ? this[index] : DbValue.To(mReader[name], typeof(object), false);
            }
        }

        /// <summary>The CLR type of the column's values.</summary>
        internal Type TypeOf(int index) {
            return mTypes != null && index < mTypes.Length && mTypes[index] != null ? mTypes[index] : typeof(object);
        }

        public int FieldCount {
            get { return mReader.FieldCount; }
        }

        public string GetName(int index) {
            return index < mNames.Length ? mNames[index] : mReader.GetName(index);
        }

        public void Close() {
            mReader.Close();
        }

        public void Dispose() {
            mReader.Dispose();
        }
    }
}
