/*
 * Reshapes DFDataTable row data for display in two ways: it inserts subtotal rows after each run
 * of rows that share group-column values, and it pivots a table so that its rows become columns.
 * AddSubtotalRows walks the pre-sorted rows once and builds a composite key from the group
 * columns. Each time the key changes, the private SubtotalHelper sums the rows buffered since the
 * last subtotal and appends a subtotal row after them. Column lookups by name go through
 * GetColumn, which throws when the name is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils;
using System.Collections;
using Forks.Utils.Collections;
using Forks.Utils.TypeDescs;

namespace QUASALIA.B3Frameworks.Utils
{
    /// <summary>
    /// Form的数据集工具类
    /// </summary>
    public static class DFDataTableUtil
    {
        /// <summary>
        /// Searches the columns in order for an exact name match. It throws instead of returning
        /// null, so callers can use the result directly.
        /// </summary>
        private static IDFDataColumn GetColumn(DFDataTable table, string name)
        {
            foreach (IDFDataColumn column in table.Columns)
            {
                if (column.Name == name)
                    return column;
            }

            throw new Exception("DFDataTable没有列名称为" + name);
        }

        /// <summary>
        /// 为DFDataTable的数据集添加小计行
        //调用之前就确保列表data是按照groupColumnName排序的
        /// </summary>
        /// <param name="table"></param>
        /// <param name="data">将添加小计行的列表</param>
        /// <param name="groupColumnNames">分组的列名</param>
        /// <param name="sumColumnNames">求和的列名</param>
        /// <returns>包含小计行的列表</returns>
        public static IList AddSubtotalRows(DFDataTable table, IList data, IList<string> groupColumnNames, IList<string> sumColumnNames)
        {
            // Empty input comes back unchanged, with no subtotal rows and no column-type checks.
            if (data.Count == 0)
                return data;
            // Only the first group column gets the subtotal label in each subtotal row.
            SubtotalHelper helper = new SubtotalHelper(table, groupColumnNames[0], sumColumnNames);
            foreach (string groupColumnName in groupColumnNames)
            {
                // Every group column must be string-typed, and this is checked before any row is
                // processed.
                if (GetColumn(table, groupColumnName).FieldType.Kind != Forks.Utils.TypeDescs.TypeKind.String)
                { throw new Exception("小计分组字段必须为字符串类型"); }
            }
            string currentKey=string.Empty;
            TraceLog.WriteLine("AddSubtotalRows start");
            int rowCount = data.Count;
            for (int i = 0; i < rowCount; i++)
            {
                DFDataRow row = (DFDataRow)data[i];
                string[] kvs = new string[groupColumnNames.Count];
                for (int j = 0; j < kvs.Length; j++)
                {
                    // string.Format turns null into an empty string, so null and empty group
                    // values produce the same key.
                    kvs[j]=string.Format("{0}", row[groupColumnNames[j]]);
                }
                // The key:-prefix keeps every key non-empty, so an empty currentKey can only mean
                // that no row has been processed yet. Example: group values A and B give key:A_B.
                string key = "key:" + string.Join("_", kvs);
                // A key change closes the previous group, so its subtotal row is added before the
                // current row.
                if (!string.IsNullOrEmpty(currentKey) && currentKey != key)
                {
                    TraceLog.WriteLine("AddSubtotalRow:{0}", currentKey);
                    helper.AddSubTotal();
                }

                TraceLog.WriteLine("AddRow:{0}", key);
                // Each row goes both into the output and into the current group's buffer.
                helper.AddRow(row);
                currentKey = key;
            }

            TraceLog.WriteLine("AddSubtotalRow:{0}", currentKey);
            // The last group has no key change after it, so its subtotal is added after the loop.
            // Data is non-empty here, so there is at least one group.
            helper.AddSubTotal();

            TraceLog.WriteLine("AddSubtotalRows end");
            return helper.GetResult();
        }

        /// <summary>
        /// Builds the output in order. The result list holds source rows and subtotal rows
        /// interleaved, and mRows holds only the current group's rows until a subtotal consumes
        /// them.
        /// </summary>
        private class SubtotalHelper
        {
            private DFDataTable mTable;
            private string mGroupColumnName;
            private IList<string> mSumColumnNames;

            public IList GetResult()
            { return result; }

            /// <summary>
            /// 最终结果
            /// </summary>
            private List<DFDataRow> result = new List<DFDataRow>();

            /// <summary>
            /// 未添加小计的数据
            /// </summary>
            private List<DFDataRow> mRows = new List<DFDataRow>();

            public SubtotalHelper(DFDataTable table, string groupColumnName, IList<string> sumColumnNames)
            {
                mTable = table;
                mGroupColumnName = groupColumnName;
                mSumColumnNames = sumColumnNames;
            }

            internal void AddSubTotal()
            {
                // The row is created from the table's schema and appended to the result list.
                // Columns that are neither summed nor labelled keep whatever values NewRow gives
                // them.
                DFDataRow subRow = mTable.Rows.NewRow();
                ComputeSubTotal(subRow);
                result.Add(subRow);
            }

            private void ComputeSubTotal(DFDataRow subRow)
            {
                subRow[mGroupColumnName] = "小计";
                ComputeTotal(subRow, this.mRows);

                // Resetting the buffer starts the next group empty, so each source row counts
                // toward exactly one subtotal.
                mRows = new List<DFDataRow>();
            }

            /// <summary>
            /// Sums each listed column over the rows in list into row, by column kind. Null cells
            /// are skipped, and columns of other kinds are left unset.
            /// </summary>
            private void ComputeTotal(DFDataRow row, IList<DFDataRow> list)
            {
                foreach (string columnName in mSumColumnNames)
                {
                    IDFDataColumn column = GetColumn(mTable, columnName);
                    if (column.FieldType.Kind == TypeKind.Decimal ||
                        column.FieldType.Kind == TypeKind.Money)
                    {
                        // Decimal and Money columns are both summed as decimal. Example: 1.5, null
                        // and 2 give 3.5.
                        decimal value = 0;
                        foreach (DFDataRow drow in list)
                        {
                            DFDataRow subRow = drow;
                            if (subRow[columnName] != null)
                                value += Convert.ToDecimal(subRow[columnName]);
                        }

                        row[columnName] = value;
                        if (column.FieldType.Kind == TypeKind.Money)
                        {
                            Type moneyType;
                            if (!Money.IsMoneyType(column.FieldType, out moneyType))
                                throw new Exception("非Money类型");

                            // For Money columns, the plain decimal set just above is replaced by
                            // Money.Create in the column's own money type.
                            row[columnName] = Money.Create(moneyType, value);
                        }
                    }
                    else if (column.FieldType.Kind == TypeKind.Int32)
                    {
                        int value = 0;
                        foreach (DFDataRow drow in list)
                        {
                            DFDataRow subRow = drow;
                            if (subRow[columnName] != null)
                                value += Convert.ToInt32(subRow[columnName]);
                        }

                        row[columnName] = value;
                    }
                    else if (column.FieldType.Kind == TypeKind.Int64)
                    {
                        long value = 0;
                        foreach (DFDataRow drow in list)
                        {
                            DFDataRow subRow = drow;
                            if (subRow[columnName] != null)
                                value += Convert.ToInt64(subRow[columnName]);
                        }

                        row[columnName] = value;
                    }
                }
            }

            internal void AddRow(DFDataRow row)
            {
                mRows.Add(row);
                result.Add(row);
            }
        }

        /// <summary>
        /// Pivots a table. Each source row's first cell becomes a column header, each remaining
        /// source column becomes a row labelled by its prompt, and a final 合计 column takes the
        /// table's SumRow value. Example: rows r1 and r2 with columns Name, A and B give columns
        /// caption, r1, r2 and 合计, with one row for A and one for B.
        /// </summary>
        public static DFDataTable Turn90(DFDataTable table, string caption)
        {
            DFDataTable newTable = new DFDataTable();
            // A null caption falls back to the prompt of the first source column.
            newTable.Columns.Add(new DFCustomDataColumn(caption ?? table.Columns[0].Prompt, typeof(string)));
            foreach (DFDataRow row in table.Rows)
            {
                // The header is row[0] formatted as text, so a null cell gives an empty header.
                newTable.Columns.Add(new DFCustomDataColumn(string.Format("{0}", row[0]), typeof(string)));
            }
            newTable.Columns.Add(new DFCustomDataColumn("合计", typeof(string)));

            for (int i = 0; i < table.Columns.Count - 1; i++)
            {
                DFDataRow newrow = newTable.Rows.NewRow();
                newrow[0] = table.Columns[i + 1].Prompt;
                // j runs from 1 to Rows.Count, so new column j holds source row j-1, while column
                // 0 holds the label.
                for (int j = 1; j < table.Rows.Count + 1; j++)
                {
                    newrow[j] = table.Rows[j - 1][i + 1];
                }
                // Index Rows.Count + 1 is the 合计 column, and it takes the SumRow value of the same
                // source column.
                newrow[table.Rows.Count + 1] = table.SumRow[i + 1];

            }
            return newTable;
        }
    }
}
