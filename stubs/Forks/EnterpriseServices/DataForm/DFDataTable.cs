// Stand-in for Forks.EnterpriseServices.DataForm.DFDataTable, the data form's table of rows (a query's result).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Forks.EnterpriseServices.DataForm {

    [Serializable]
    public class DFDataTable {

        public DFDataRowCollection Rows {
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

        public void Add(IDFDataColumn column) {
            throw new NotImplementedException("DFDataColumns comes with the issue that runs the browse grids");
        }

        public abstract int Count { get; }

        public abstract IDFDataColumn this[int index] { get; }

        public abstract void Remove(string name);

        public abstract IEnumerator<IDFDataColumn> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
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

    [Serializable]
    public class DFDataRowCollection : Collection<DFDataRow> {

        /// <summary>A new row of the table's columns.</summary>
        public DFDataRow NewRow() {
            throw new NotImplementedException("DFDataTable comes with the issue that runs the browse grids");
        }
    }

    /// <summary>A column that no field of a class backs: a caption and a type.</summary>
    [Serializable]
    public class DFCustomDataColumn : IDFDataColumn {

        public DFCustomDataColumn(string prompt, Type type) {
            Name = Prompt = prompt;
            Type = type;
        }

        public string Name { get; private set; }
        public string Prompt { get; private set; }
        public Type Type { get; private set; }
        public string DataKind { get { return null; } }
        public bool EnableNullInputUI { get { return true; } }
        public IDictionary<string, object> ExtProperties { get; } = new Dictionary<string, object>();
        public IDFInfo DFInfo { get { return null; } }

        public Forks.Utils.TypeDescs.ITypeDesc FieldType {
            get { throw new NotImplementedException("DFCustomDataColumn comes with the issue that runs the browse grids"); }
        }

        public object GetValue(object owner) { throw new NotImplementedException("DFCustomDataColumn comes with the issue that runs the browse grids"); }
        public void ValidateAndSet(object owner, object value) { throw new NotImplementedException("DFCustomDataColumn comes with the issue that runs the browse grids"); }
        public string ToDisplayString(object owner) { throw new NotImplementedException("DFCustomDataColumn comes with the issue that runs the browse grids"); }
        public object ValidAndConvert(object value) { throw new NotImplementedException("DFCustomDataColumn comes with the issue that runs the browse grids"); }
        public string ValueToDisplayString(object value) { throw new NotImplementedException("DFCustomDataColumn comes with the issue that runs the browse grids"); }
    }
}
