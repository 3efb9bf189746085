// Stand-in for the Forks data form's loading of query results (Forks.EnterpriseServices.DataForm).
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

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

        /// <summary>The row count when known (so it need not be counted again), else Int32.MaxValue.</summary>
        public int TotalCount { get; set; } = int.MaxValue;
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

    /// <summary>Runs a query into a table.</summary>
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

        public PagedDFDataTable PagedFill() {
            throw new NotImplementedException("DFDataAdapter.PagedFill comes with the ORM stand-in");
        }

        public DFDataTable Fill() {
            throw new NotImplementedException("DFDataAdapter.Fill comes with the ORM stand-in");
        }
    }
}
