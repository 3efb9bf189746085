// Stand-in for the Forks data form's loading of query results (Forks.EnterpriseServices.DataForm).
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;

namespace Forks.EnterpriseServices.DataForm {

    /// <summary>A query with the columns to sum; kept in view state.</summary>
    [Serializable]
    public class LoadArguments {

        public LoadArguments(DQueryDom query) {
            DQuery = query;
        }

        public DQueryDom DQuery { get; }

        public IList<int> SumColumns { get; } = new List<int>();

        public IList<int> GroupSumColumns { get; } = new List<int>();

        /// <summary>The row count of the whole query when known (so it need not be counted again); 0 has it counted, Int32.MaxValue leaves it unknown.</summary>
        public int TotalCount { get; set; }
    }

    /// <summary>One page of rows, with the row count of the whole query.</summary>
    [Serializable]
    public class PagedDFDataTable {

        /// <summary>The whole table as one page.</summary>
        public PagedDFDataTable(DFDataTable data) {
            Data = data;
            TotalCount = data.Rows.Count;
        }

        public DFDataTable Data { get; set; }

        public long TotalCount { get; set; }
    }

    /// <summary>Runs a query into a table: in the caller's session, or in a session of its own.</summary>
    public class DFDataAdapter {

        private readonly LoadArguments mArgs;
        private readonly DomainObjects2.IDmoSession mSession;

        public DFDataAdapter(LoadArguments args) {
            mArgs = args;
        }

        /// <summary>Runs the query in the caller's session.</summary>
        public DFDataAdapter(DomainObjects2.IDmoSession session, LoadArguments args) {
            mSession = session;
            mArgs = args;
        }

        /// <summary>The query's rows as CSV (RFC 4180), each value as the row shows it; the columns' prompts first when withHeader.</summary>
        public void SaveCsv(System.IO.TextWriter writer, bool withHeader) {
            var table = Fill();
            if (withHeader) WriteCsvLine(writer, table.Columns.Select(c => c.Prompt));
            foreach (var row in table.Rows) {
                WriteCsvLine(writer, table.Columns.Select((c, i) => row.GetDisplayString(i)));
            }
        }

        private static void WriteCsvLine(System.IO.TextWriter writer, IEnumerable<string> values) {
            writer.Write(string.Join(",", values.Select(v => v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? v : "\"" + v.Replace("\"", "\"\"") + "\"")));
            writer.Write("\r\n");
        }

        /// <summary>
        /// The rows of the query's range, with the row count of the whole query (counted when the arguments give 0,
        /// unknown when they give Int32.MaxValue, else as given) and the sums of the sum columns over the whole query.
        /// </summary>
        public PagedDFDataTable PagedFill() {
            return InSession(session => {
                var page = Read(session, mArgs.DQuery);
                long total = mArgs.TotalCount;
                if (total == 0 || mArgs.SumColumns.Count > 0) {
                    var whole = page;
                    var range = mArgs.DQuery.Range;
                    if (range != null && (range.Start > 0 || range.Count >= 0)) {
                        var query = mArgs.DQuery.Clone();
                        query.Range = SelectRange.All;
                        whole = Read(session, query);
                    }
                    if (total == 0) total = whole.Rows.Count;
                    Sum(whole, page.SumRow);
                }
                return new PagedDFDataTable(page) { TotalCount = total };
            });
        }

        /// <summary>All rows of the query, with the sums of the sum columns.</summary>
        public DFDataTable Fill() {
            return InSession(session => {
                var table = Read(session, mArgs.DQuery);
                Sum(table, table.SumRow);
                return table;
            });
        }

        private T InSession<T>(Func<DomainObjects2.IDmoSession, T> run) {
            if (mSession != null) return run(mSession);
            using (var session = DomainObjects2.Dmo.NewSession()) {
                return run(session);
            }
        }

        /// <summary>A table with one column per column of the query (a field's column shows its values as the field does).</summary>
        private static DFDataTable Read(DomainObjects2.IDmoSession session, DQueryDom query) {
            var table = new DFDataTable();
            using (var reader = session.ExecuteReader(query)) {
                for (int i = 0; i < reader.FieldCount; i++) {
                    var field = i < query.Columns.Count ? query.Columns[i].Expression as DQFieldRefExpression : null;
                    var source = field == null ? null : (field.Alias ?? query.From.RootSource.Alias).DmoType;
                    table.Columns.Add(new DFCustomDataColumn(reader.GetName(i), ((DQDataReader)reader).TypeOf(i), source, field == null ? null : field.FieldName));
                }
                while (reader.Read()) {
                    var row = table.Rows.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++) {
                        row[i] = reader[i];
                    }
                }
            }
            return table;
        }

        private void Sum(DFDataTable table, DFDataRow sums) {
            foreach (int column in mArgs.SumColumns) {
                decimal sum = 0;
                foreach (var row in table.Rows) {
                    var value = row[column];
                    if (value != null) sum += value is Forks.Utils.IMoney ? ((Forks.Utils.IMoney)value).Value : Convert.ToDecimal(value);
                }
                sums[column] = DomainObjects2.DbValue.To(sum, table.Columns[column].FieldType.NeedDotNetType(), false);
            }
        }
    }
}
