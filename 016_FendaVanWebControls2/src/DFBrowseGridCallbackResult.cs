/*
 * Serializable carrier that bundles load arguments, one data row, and a column's index, name and
 * title. Every property only reads or writes its backing field, with no checks.
 */
using Forks.EnterpriseServices.DataForm;
using System;

namespace FendaVan.WebControls2
{
    /// <summary>
    /// Serializable covers all five fields, so the LoadArguments and DFDataRow values must
    /// themselves be serializable for the object to serialize.
    /// </summary>
    [Serializable]
    public class DFBrowseGridCallbackResult
    {
        private LoadArguments mArguments;
        private DFDataRow mRowData;

        public LoadArguments Arguments
        {
            get
            {
                return this.mArguments;
            }

            set
            {
                this.mArguments = value;
            }
        }

        public DFDataRow RowData
        {
            get
            {
                return this.mRowData;
            }

            set
            {
                this.mRowData = value;
            }
        }

        private int mColumnIndex;
        private string mColumnName;
        private string mTitle;

        /// <summary>
        /// Defaults to 0 until set, so an unset index looks the same as the first column.
        /// </summary>
        public int ColumnIndex
        {
            get
            {
                return this.mColumnIndex;
            }

            set
            {
                this.mColumnIndex = value;
            }
        }

        public string ColumnName
        {
            get
            {
                return this.mColumnName;
            }

            set
            {
                this.mColumnName = value;
            }
        }

        public string Title
        {
            get
            {
                return this.mTitle;
            }

            set
            {
                this.mTitle = value;
            }
        }
    }
}
