/*
 * Exports employee records as an Excel file. Export builds a query over Employee that selects a
 * fixed list of fields, loads it through DFDataTableEditor, and wraps the rows, columns and
 * optional sum row in a QueryResult. It then hands the supplied Exporter a
 * QueryResultExcelExporter named after Name plus ".xlsx". RequireRoles names the single role
 * needed for this export.
 */
using System.Collections.Generic;
using System.Linq;
using QUASALIA.B3Frameworks.DataExchange;
using Forks.EnterpriseServices.DataForm;
using QUASALIA.B3Frameworks.BO;
using FendaVan.WebPluginFramework.Controls;
using QUASALIA.B3Frameworks.Utils;
using FendaVan.WebPluginFramework.Exports;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebControls2.DFGrids;

namespace QUASALIA.B3Frameworks.DataExport
{
    /// <summary>
    ///  员工档案导出程序
    /// </summary>
    public class EmployeeDataExport : IDataFileExport
    {
        #region IDataFileExport 成员

        public string Name
        {
            get { return "员工档案导出"; }
        }

        /// <summary>
        /// Builds a new list on each read, so a caller can modify it without affecting later reads.
        /// </summary>
        public IList<string> RequireRoles
        {
            get
            {
                return new List<string>
                {
                    "B3Frameworks.员工.访问"
                };
            }
        }

        public void Export(Exporter exporter)
        {
            LoadArguments arg = new LoadArguments(GetQueryDom());
            var fileName = this.Name + ".xlsx";
            exporter.Export(new QueryResultExcelExporter(fileName, GetQueryResult(arg)));
        }

        private DQueryDom GetQueryDom()
        {
            // Names such as Department_Name and User_Name are passed to DQSelectColumn.Field
            // exactly as written, and their order here sets the column order in the query.
            var columns = new string[]
            {
                ("Name"),
                ("Code"),
                ("Department_Name"),
                ("Organization_Name"),
                ("User_Name"),
                ("Gender"),
                ("DateOfBirth"),
                ("Ethnicity"),
                ("IDCardNumber"),
                ("Birthplace"),
                ("RegisteredPlace"),
                ("Telephone"),
                ("HandPhone"),
                ("Fax"),
                ("Remark"),
                ("Stopped"),
            };
            var dom = new DQueryDom(new JoinAlias(typeof(Employee)));
            foreach (var column in columns)
            {
                dom.Columns.Add(DQSelectColumn.Field(column));
            }
            return dom;
        }

        private QueryResult GetQueryResult(LoadArguments arg)
        {            
            var newTable = new DFDataTableEditor().Load(arg);
            var recordCount = newTable.TotalCount;
            var rows = newTable.Data.Rows;
            var columns = newTable.Data.Columns;
            // The sum row is read only when the load arguments list sum columns; otherwise null is
            // passed to QueryResult.
            var sumRow = arg.SumColumns.Any() ? newTable.Data.SumRow : null;
            var result = new QueryResult(recordCount, rows, columns, sumRow);
            return result;
        }


        #endregion
    }
}
