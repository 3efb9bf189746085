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

    /// <summary>Columns and rows; a row holds one value per column. JSON: {"Columns":[{"Name","Prompt"}],"Rows":[[values]]}.</summary>
    [Serializable]
    [JsonConverter(typeof(DFDataTableJsonConverter))]
    public class DFDataTable {

        public DFDataTable() : this(0) { }

        /// <summary>An empty table with room for <paramref name="capacity"/> rows.</summary>
        public DFDataTable(int capacity) {
            Columns = new DFDataColumns(this);
            Rows = new DFDataRows(this, capacity);
        }

        public DFDataRows Rows { get; }

        public DFDataColumns Columns { get; }

        /// <summary>The sums of the sum columns (a row outside Rows), or null.</summary>
        public DFDataRow SumRow { get; set; }

        /// <summary>A row of this table, not yet in Rows.</summary>
        public DFDataRow CreateRow() {
            return new DFDataRow(this);
        }

        internal IEnumerable<DFDataRow> AllRows {
            get { return SumRow == null ? Rows : Rows.Concat(new[] { SumRow }); }
        }
    }

    public interface IDFDataColumn : IDFField {
    }

    /// <summary>The columns of a table, which also describe its rows as fields.</summary>
    [Serializable]
    public class DFDataColumns : IDFInfo, IEnumerable<IDFDataColumn> {

        private readonly DFDataTable mTable;
        private readonly List<IDFDataColumn> mColumns = new List<IDFDataColumn>();

        internal DFDataColumns(DFDataTable table) {
            mTable = table;
        }

        public IDFFields Fields {
            get { return new FieldList(mColumns.Cast<IDFField>().ToList()); }
        }

        Forks.Utils.Collections.IStringKeyedCollection<IDFField> IDFInfo.Fields {
            get { return Fields; }
        }

        string IDFInfo.LogicName {
            get { return "DFDataTable"; }
        }

        public int Count {
            get { return mColumns.Count; }
        }

        /// <summary>Adds a column at the end; the rows get null in it.</summary>
        public void Add(IDFDataColumn column) {
            var custom = column as DFCustomDataColumn;
            if (custom != null) custom.Table = mTable;
            mColumns.Add(column);
            foreach (var row in mTable.AllRows) row.Values.Add(null);
        }

        public void Add(DFCustomDataColumn column) {
            Add((IDFDataColumn)column);
        }

        public IDFDataColumn this[int index] {
            get { return mColumns[index]; }
        }

        public IDFDataColumn this[string name] {
            get { return mColumns[IndexOf(name)]; }
        }

        /// <summary>The index of the column of that name, or -1.</summary>
        public int IndexOf(string name) {
            return mColumns.FindIndex(c => c.Name == name);
        }

        public int IndexOf(IDFDataColumn column) {
            return mColumns.IndexOf(column);
        }

        /// <summary>Removes the column of that name, and its value from each row.</summary>
        public void Remove(string name) {
            var index = IndexOf(name);
            if (index < 0) return;
            mColumns.RemoveAt(index);
            foreach (var row in mTable.AllRows) row.Values.RemoveAt(index);
        }

        public IEnumerator<IDFDataColumn> GetEnumerator() {
            return mColumns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        private sealed class FieldList : Forks.Utils.Collections.StringKeyedCollection<IDFField>, IDFFields {
            public FieldList(IList<IDFField> fields) : base(fields) { }
        }
    }

    /// <summary>A column of a table: its value in a row is the row's value at the column's index.</summary>
    [Serializable]
    public class DFCustomDataColumn : IDFDataColumn {

        private readonly Type mType;
        private string mPrompt;

        public DFCustomDataColumn(string name, Type type) {
            Name = name;
            mType = type;
        }

        internal DFDataTable Table { get; set; }

        public string Name { get; }

        public string Prompt {
            get { return mPrompt ?? Name; }
            set { mPrompt = value; }
        }

        public ITypeDesc FieldType {
            get { return TypeDesc.Get(mType); }
        }

        public string DataKind { get; set; }

        public bool EnableNullInputUI {
            get { return FieldType.AllowNull; }
        }

        public IDictionary<string, object> ExtProperties { get; } = new Dictionary<string, object>();

        public IDFInfo DFInfo {
            get { return Table == null ? null : Table.Columns; }
        }

        public object ValidAndConvert(object value) {
            return value == null || value is DBNull ? null : Convert.ChangeType(value, Nullable.GetUnderlyingType(mType) ?? mType);
        }

        public string ValueToDisplayString(object value) {
            return DFDisplay.ToDisplay(value);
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

        internal DFDataRows(DFDataTable table, int capacity) : base(new List<DFDataRow>(capacity)) {
            mTable = table;
        }

        /// <summary>Adds an empty row to the table and returns it.</summary>
        public DFDataRow NewRow() {
            var row = mTable.CreateRow();
            Add(row);
            return row;
        }
    }

    [Serializable]
    public class DFDataRow {

        private readonly DFDataTable mTable;

        internal DFDataRow(DFDataTable table) {
            mTable = table;
            Values = new List<object>(new object[table.Columns.Count]);
        }

        internal List<object> Values { get; }

        public DFDataTable Table {
            get { return mTable; }
        }

        public object this[int index] {
            get { return Values[index]; }
            set { Values[index] = value; }
        }

        public object this[string name] {
            get { return Values[Index(name)]; }
            set { Values[Index(name)] = value; }
        }

        private int Index(string name) {
            var index = mTable.Columns.IndexOf(name);
            if (index < 0) throw new ArgumentException("DFDataTable没有列名称为" + name);
            return index;
        }

        public string GetDisplayString(int index) {
            return mTable.Columns[index].ValueToDisplayString(Values[index]);
        }

        public string GetDisplayString(IDFDataColumn column) {
            return column.ValueToDisplayString(Values[mTable.Columns.IndexOf(column)]);
        }
    }

    /// <summary>How a field's value is shown when nothing else says: dates as yyyy-MM-dd (with the time when it has one), booleans 是/否.</summary>
    public static class DFDisplay {

        public static string ToDisplay(object value) {
            if (value == null || value is DBNull) return string.Empty;
            if (value is DateTime) {
                var date = (DateTime)value;
                return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss");
            }
            if (value is bool) return (bool)value ? "是" : "否";
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    internal sealed class DFDataTableJsonConverter : JsonConverter {

        public override bool CanConvert(Type objectType) {
            return typeof(DFDataTable).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            var table = (DFDataTable)value;
            var json = new JObject {
                { "Columns", new JArray(table.Columns.Select(c => new JObject { { "Name", c.Name }, { "Prompt", c.Prompt } })) },
                { "Rows", new JArray(table.Rows.Select(r => JArray.FromObject(r.Values, serializer))) }
            };
            if (table.SumRow != null) json.Add("SumRow", JArray.FromObject(table.SumRow.Values, serializer));
            json.WriteTo(writer, serializer.Converters.ToArray());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            var json = JToken.Load(reader) as JObject;
            if (json == null) return null;
            var table = new DFDataTable();
            foreach (var column in (JArray)json["Columns"] ?? new JArray()) {
                table.Columns.Add(new DFCustomDataColumn((string)column["Name"], typeof(object)) { Prompt = (string)column["Prompt"] });
            }
            foreach (JArray values in (JArray)json["Rows"] ?? new JArray()) {
                var row = table.Rows.NewRow();
                for (int i = 0; i < values.Count; i++) row[i] = ((JValue)values[i]).Value;
            }
            return table;
        }
    }
}
