// Stand-in for Forks.EnterpriseServices.DataForm.DFDataTable, the data form's table of rows (a query's result).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Forks.Utils.TypeDescs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Forks.EnterpriseServices.DataForm {

    /// <summary>Columns and rows of values. In JSON {"Columns":[{"Name","Prompt"}],"Rows":[[values]]}.</summary>
    [Serializable]
    [JsonConverter(typeof(DFDataTableJsonConverter))]
    public class DFDataTable {

        private readonly DFDataColumns mColumns;
        private readonly DFDataRows mRows;
        private DFDataRow mSumRow;

        public DFDataTable()
            : this(0) {
        }

        /// <summary>An empty table with room for <paramref name="capacity"/> rows.</summary>
        public DFDataTable(int capacity) {
            mColumns = new DFDataColumns(this);
            mRows = new DFDataRows(this);
        }

        public DFDataRows Rows {
            get { return mRows; }
        }

        public DFDataColumns Columns {
            get { return mColumns; }
        }

        /// <summary>The sums of the sum columns (the others empty).</summary>
        public DFDataRow SumRow {
            get { return mSumRow ?? (mSumRow = new DFDataRow(this)); }
        }
    }

    public interface IDFDataColumn : IDFField {
    }

    /// <summary>The columns of a table, which also describe its rows as fields.</summary>
    [Serializable]
    public class DFDataColumns : IDFInfo, IEnumerable<IDFDataColumn> {

        private readonly DFDataTable mTable;
        private readonly List<DFCustomDataColumn> mColumns = new List<DFCustomDataColumn>();

        internal DFDataColumns(DFDataTable table) {
            mTable = table;
        }

        public IDFFields Fields {
            get { return new ColumnFields(mColumns.Cast<IDFField>().ToList()); }
        }

        Forks.Utils.Collections.IStringKeyedCollection<IDFField> IDFInfo.Fields {
            get { return Fields; }
        }

        string IDFInfo.LogicName {
            get { return string.Empty; }
        }

        public int Count {
            get { return mColumns.Count; }
        }

        public void Add(DFCustomDataColumn column) {
            column.Columns = this;
            mColumns.Add(column);
        }

        public IDFDataColumn this[int index] {
            get { return mColumns[index]; }
        }

        /// <summary>The index of the column of that name, or -1.</summary>
        internal int IndexOf(string name) {
            return mColumns.FindIndex(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Takes the column out of the table, and its values out of the rows.</summary>
        public void Remove(string name) {
            int index = IndexOf(name);
            if (index < 0) return;
            mColumns.RemoveAt(index);
            foreach (var row in mTable.Rows.Concat(new[] { mTable.SumRow })) {
                row.RemoveAt(index);
            }
        }

        public IEnumerator<IDFDataColumn> GetEnumerator() {
            return mColumns.Cast<IDFDataColumn>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        private sealed class ColumnFields : Forks.Utils.Collections.StringKeyedCollection<IDFField>, IDFFields {
            public ColumnFields(IList<IDFField> fields) : base(fields) { }
        }
    }

    /// <summary>
    /// A column of a table: its name and type; a column read from a class's field (a query's column) shows its values
    /// as that field does.
    /// </summary>
    [Serializable]
    public class DFCustomDataColumn : IDFDataColumn {

        private readonly Type mType;
        private readonly Type mSourceClass;
        private readonly string mSourceField;
        [NonSerialized]
        private IDFField mSource;

        public DFCustomDataColumn(string name, Type type)
            : this(name, type, null, null) {
        }

        internal DFCustomDataColumn(string name, Type type, Type sourceClass, string sourceField) {
            Name = name;
            mType = type ?? typeof(object);
            mSourceClass = sourceClass;
            mSourceField = sourceField;
        }

        internal DFDataColumns Columns { get; set; }

        /// <summary>The field of the class that the column was read from, if any.</summary>
        private IDFField Source {
            get {
                if (mSource == null && mSourceClass != null) {
                    var fields = DFInfo.Get(mSourceClass).Fields;
                    if (fields.Contains(mSourceField)) mSource = fields[mSourceField];
                }
                return mSource;
            }
        }

        public string Name { get; private set; }

        public ITypeDesc FieldType {
            get { return TypeDesc.Get(mType); }
        }

        public string Prompt {
            get { return Source != null ? Source.Prompt : Name; }
        }

        public string DataKind {
            get { return Source != null ? Source.DataKind : null; }
        }

        public bool EnableNullInputUI {
            get { return Source == null || Source.EnableNullInputUI; }
        }

        public IDictionary<string, object> ExtProperties {
            get { return Source != null ? Source.ExtProperties : new Dictionary<string, object>(); }
        }

        IDFInfo IDFField.DFInfo {
            get { return Columns; }
        }

        public object ValidAndConvert(object value) {
            return Source != null ? Source.ValidAndConvert(value) : Forks.Utils.Converter.ChangeType(value, FieldType);
        }

        public string ValueToDisplayString(object value) {
            return Source != null ? Source.ValueToDisplayString(value) : Convert.ToString(value);
        }

        public object GetValue(object owner) {
            return ((DFDataRow)owner)[Name];
        }

        public void ValidateAndSet(object owner, object value) {
            ((DFDataRow)owner)[Name] = ValidAndConvert(value);
        }

        public string ToDisplayString(object owner) {
            return ValueToDisplayString(GetValue(owner));
        }
    }

    [Serializable]
    public class DFDataRows : Collection<DFDataRow> {

        private readonly DFDataTable mTable;

        internal DFDataRows(DFDataTable table) {
            mTable = table;
        }

        /// <summary>Adds an empty row to the table and returns it.</summary>
        public DFDataRow NewRow() {
            var row = new DFDataRow(mTable);
            Add(row);
            return row;
        }
    }

    /// <summary>A row: one value per column of its table, by index or by column name.</summary>
    [Serializable]
    public class DFDataRow {

        private readonly DFDataTable mTable;
        private readonly List<object> mValues = new List<object>();

        internal DFDataRow(DFDataTable table) {
            mTable = table;
        }

        public object this[int index] {
            get {
                if (index < 0 || index >= mTable.Columns.Count) throw new IndexOutOfRangeException("column " + index);
                return index < mValues.Count ? mValues[index] : null;
            }
            set {
                if (index < 0 || index >= mTable.Columns.Count) throw new IndexOutOfRangeException("column " + index);
                while (mValues.Count <= index) mValues.Add(null);
                mValues[index] = value;
            }
        }

        public object this[string name] {
            get { return this[IndexOfColumn(name)]; }
            set { this[IndexOfColumn(name)] = value; }
        }

        private int IndexOfColumn(string name) {
            int index = mTable.Columns.IndexOf(name);
            if (index < 0) throw new ArgumentException("the table has no column '" + name + "'");
            return index;
        }

        internal void RemoveAt(int index) {
            if (index < mValues.Count) mValues.RemoveAt(index);
        }

        public string GetDisplayString(int index) {
            return mTable.Columns[index].ValueToDisplayString(this[index]);
        }

        public string GetDisplayString(IDFDataColumn column) {
            return column.ValueToDisplayString(this[column.Name]);
        }
    }

    internal sealed class DFDataTableJsonConverter : JsonConverter {

        public override bool CanConvert(Type objectType) {
            return typeof(DFDataTable).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            var table = (DFDataTable)value;
            new JObject {
                { "Columns", new JArray(table.Columns.Select(c => new JObject { { "Name", c.Name }, { "Prompt", c.Prompt } })) },
                { "Rows", new JArray(table.Rows.Select(r => JArray.FromObject(Enumerable.Range(0, table.Columns.Count).Select(i => r[i]).ToList(), serializer))) }
            }.WriteTo(writer, serializer.Converters.ToArray());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            var json = JToken.Load(reader) as JObject;
            if (json == null) return null;
            var table = new DFDataTable();
            foreach (var column in (JArray)json["Columns"] ?? new JArray()) {
                table.Columns.Add(new DFCustomDataColumn((string)column["Name"], typeof(object)));
            }
            foreach (JArray values in (JArray)json["Rows"] ?? new JArray()) {
                var row = table.Rows.NewRow();
                for (int i = 0; i < values.Count; i++) row[i] = ((JValue)values[i]).Value;
            }
            return table;
        }
    }
}
