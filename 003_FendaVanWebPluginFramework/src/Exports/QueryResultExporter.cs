/*
 * Writes a QueryResult to an xls workbook as a header row, one row per data item and, when SumData
 * is present, a bold summary row. Field order, visibility and header text come from the optional
 * GridSet, matched to each field by its Prompt. Without a GridSet, every field is written in its
 * original order under its prompt. Column positions count only visible fields, so hidden fields
 * leave no gaps.
 */
using System.IO;
using FendaVan.WebControls2.DataGrids;
using FendaVan.WebControls2.DFGrids;

namespace FendaVan.WebPluginFramework.Exports
{
    internal static class QueryResultExporter
    {
        public static void Export(Stream stream, QueryResult data)
        {
            using (var excel = new Forks.EnterpriseServices.DBMaintains.ExcelWriters.ExcelWriter(stream))
            {
                // Sorted once and reused for every row so header, data and summary columns line
                // up.
                var sortedFields = SortByDFGridSet(data);
                int rowCounter = 0;
                int colCounter = 0;

                //header
                foreach (Forks.EnterpriseServices.DataForm.IDFField f in sortedFields)
                {
                    if(InVisible(data, f))
                        continue;
                    excel.WriteValue(rowCounter, colCounter, GetHeaderAlias(data, f.Prompt));
                    colCounter++;
                }

                //data
                for (int i = 0; i < data.Data.Count; i++)
                {
                    // Row 0 holds the headers, so data item i lands on row i + 1.
                    rowCounter++;
                    colCounter = 0;
                    foreach (Forks.EnterpriseServices.DataForm.IDFField f in sortedFields)
                    {
                        if(InVisible(data, f))
                            continue;
                        excel.WriteValue(rowCounter, colCounter, ToExcelValue(f, data.Data[i]));
                        colCounter++;
                    }
                }

                //总计
                if(data.SumData != null)
                {
                    rowCounter++;
                    excel.WriteValueBold(rowCounter, 0, "合计");
                    colCounter = 0;
                    foreach (Forks.EnterpriseServices.DataForm.IDFField f in sortedFields)
                    {
                        if(InVisible(data, f))
                            continue;
                        excel.WriteValueBold(rowCounter, colCounter, ToExcelValue(f, data.SumData));
                        colCounter ++;
                    }
                }

                excel.Close();



            }
        }

        /// <summary>
        /// Returns the fields in GridSet order when a GridSet exists. A field whose prompt matches
        /// no entry gets sequence 0, the same as the first entry, and List.Sort is not stable, so
        /// their relative order is not guaranteed. Example: GridSet [B, A] with fields A, B, C
        /// gives A=1, B=0, C=0, so B and C come first and A last.
        /// </summary>
        private static System.Collections.Generic.List<Forks.EnterpriseServices.DataForm.IDFField> SortByDFGridSet(QueryResult data)
        {
            var fields = new System.Collections.Generic.List<Forks.EnterpriseServices.DataForm.IDFField>();
            foreach (Forks.EnterpriseServices.DataForm.IDFField f in data.DFInfo.Fields)
            {
                fields.Add(f);
            }
            if (data.GridSet == null)
            {
                return fields;
            }
            var copy = new System.Collections.Generic.List<Forks.EnterpriseServices.DataForm.IDFField>(fields.Count);
            foreach (Forks.EnterpriseServices.DataForm.IDFField flds in fields)
            {
                copy.Add(flds);
            }

            copy.Sort(delegate(Forks.EnterpriseServices.DataForm.IDFField x, Forks.EnterpriseServices.DataForm.IDFField y)
                          {
                              int xIndex = GetColSequence(x.Prompt, data.GridSet);
                              int yIndex = GetColSequence(y.Prompt, data.GridSet);
                              return xIndex.CompareTo(yIndex);
                          });
            fields.Clear();
            foreach (Forks.EnterpriseServices.DataForm.IDFField flds in copy)
            {
                fields.Add(flds);
            }
            return fields;
        }

        /// <summary>
        /// Returns the index of the first entry whose Name equals the prompt, or 0 when nothing
        /// matches or there is no grid set.
        /// </summary>
        private static int GetColSequence(string prompt, System.Collections.Generic.IList<DFGridColumnSet> gridSet)
        {
            if (gridSet != null)
            {
                foreach (DFGridColumnSet set in gridSet)
                {
                    if(set.Name == prompt) return gridSet.IndexOf(set);
                }

            }
            return 0;
        }

        /// <summary>
        /// A field is hidden only when a GridSet entry with the same name is flagged InVisible;
        /// fields absent from the GridSet stay visible.
        /// </summary>
        private static bool InVisible(QueryResult data, Forks.EnterpriseServices.DataForm.IDFField field)
        {
            if (data.GridSet != null)
            {
                if(
                    System.Linq.Enumerable.Any
                        (data.GridSet, set => set.InVisible && set.Name == field.Prompt)
                    )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prefers a non-empty Alias from the first matching entry, otherwise keeps the prompt.
        /// </summary>
        private static string GetHeaderAlias(QueryResult data, string header)
        {
            if (data.GridSet != null)
            {
                var set = System.Linq.Enumerable.FirstOrDefault(data.GridSet, x => x.Name == header);
                if (set != null && !string.IsNullOrEmpty(set.Alias)) return set.Alias;
            }
            return header;
        }

        /// <summary>
        /// Int, Decimal, Long and Short kinds, after unwrapping a nullable type, pass through as
        /// raw values so the sheet stores numbers; any other kind, including other numeric kinds,
        /// is written as the field's display string.
        /// </summary>
        private static object ToExcelValue(Forks.EnterpriseServices.DataForm.IDFField field, object owner)
        {
            var value = field.GetValue(owner);

            switch (field.FieldType.UnWrapNullable().Kind)
            {
                case Forks.Utils.TypeDescs.TypeKind.Int:
                case Forks.Utils.TypeDescs.TypeKind.Decimal:
                case Forks.Utils.TypeDescs.TypeKind.Long:
                case Forks.Utils.TypeDescs.TypeKind.Short:
                    return value;
            }
            return field.ToDisplayString(owner);
        }
    }
}
