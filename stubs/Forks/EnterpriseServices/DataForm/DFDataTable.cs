// Stand-in for Forks.EnterpriseServices.DataForm.DFDataTable, the data form's table of rows (a query's result).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Forks.EnterpriseServices.DataForm {

    [Serializable]
    public class DFDataTable {

        public DFDataTable() { }

        /// <summary>An empty table with room for <paramref name="capacity"/> rows.</summary>
        public DFDataTable(int capacity) {
            throw new NotImplementedException("DFDataTable comes with the issue that runs the browse grids");
        }

        public DFDataRows Rows {
            get { throw new NotImplementedException("DFDataTable comes with the issue that runs the browse grids"); }
        }

        public DFDataColumns Columns {
            get { throw new NotImplementedException("DFDataTable comes with the issue that runs the browse grids"); }
        }

        /// <summary>The sums of the sum columns.</summary>
        public DFDataRow SumRow {
            get { throw new NotImplementedException("DFDataTable comes with the issue that runs the browse grids"); }
        }
    }

    public interface IDFDataColumn : IDFField {
    }

    /// <summary>The columns of a table, which also describe its rows as fields.</summary>
    [Serializable]
    public abstract class DFDataColumns : IDFInfo, IEnumerable<IDFDataColumn> {

        public abstract IDFFields Fields { get; }

        Forks.Utils.Collections.IStringKeyedCollection<IDFField> IDFInfo.Fields {
            get { return Fields; }
        }

        string IDFInfo.LogicName {
            get { throw new NotImplementedException("DFDataColumns comes with the issue that runs the browse grids"); }
        }

        public abstract int Count { get; }

        public void Add(DFCustomDataColumn column) {
            throw new NotImplementedException("DFDataColumns comes with the issue that runs the browse grids");
        }

        public abstract IDFDataColumn this[int index] { get; }

        public abstract void Remove(string name);

        public abstract IEnumerator<IDFDataColumn> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    /// <summary>A column that a caller makes for a table it fills itself.</summary>
    [Serializable]
    public class DFCustomDataColumn {
        public DFCustomDataColumn(string name, Type type) {
            throw new NotImplementedException("DFCustomDataColumn comes with the issue that runs the browse grids");
        }
    }

    [Serializable]
    public class DFDataRows : Collection<DFDataRow> {

        /// <summary>Adds an empty row to the table and returns it.</summary>
        public DFDataRow NewRow() {
            throw new NotImplementedException("DFDataRows comes with the issue that runs the browse grids");
        }
    }

    [Serializable]
    public class DFDataRow {

        public object this[int index] {
            get { throw new NotImplementedException("DFDataRow comes with the issue that runs the browse grids"); }
            set { throw new NotImplementedException("DFDataRow comes with the issue that runs the browse grids"); }
        }

        public object this[string name] {
            get { throw new NotImplementedException("DFDataRow comes with the issue that runs the browse grids"); }
            set { throw new NotImplementedException("DFDataRow comes with the issue that runs the browse grids"); }
        }

        public string GetDisplayString(int index) {
            throw new NotImplementedException("DFDataRow comes with the issue that runs the browse grids");
        }

        public string GetDisplayString(IDFDataColumn column) {
            throw new NotImplementedException("DFDataRow comes with the issue that runs the browse grids");
        }
    }
}
