/*
 * Produces the detail-row cell for one named field. It looks the field up in the grid context and
 * formats the row's value for display. It then decorates the TextCell with visibility and width
 * from the grid's column settings, alignment by field type, and an optional link. The link URL is
 * resolved at once, but the link parameter is passed as a delegate, so key values are serialized
 * only if the cell calls it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web.UI;
using Forks.EnterpriseServices.DataForm;

namespace FendaVan.WebControls2.DFGrids
{
    [Serializable]
    internal sealed class BoundDetailAdapter : IColumnAdapter
    {
        private string name;
        private ICustomDisplayFormatter customeDisplayFormatter;

        public BoundDetailAdapter(string name)
            : this(name, null)
        {
        }

        public BoundDetailAdapter(string name, ICustomDisplayFormatter formatter)
        {
            this.Name = name;
            this.CustomeDisplayFormatter = formatter;
        }

        public string Name
        {
            get { return this.name; }
            private set { this.name = value; }
        }

        public ICustomDisplayFormatter CustomeDisplayFormatter
        {
            get { return this.customeDisplayFormatter; }
            private set { this.customeDisplayFormatter = value; }
        }

        public ICell CreateCell(GridContext context)
        {
            var field = context.DFInfo.Fields[Name];
            // The cell is visible unless the grid has column settings and the entry for this
            // field's prompt is marked InVisible. Note that settings are keyed by prompt, not by
            // field name.
            bool isVisible = context.Grid.Set == null ||
                             context.Grid.Set != null && !context.Grid.Set[field.Prompt].InVisible;
            return new TextCell(Util.EToDisplayString(field, context.Data, CustomeDisplayFormatter), "td")
                       {
                           Visible = isVisible,
                           Align = Util.GetAlignByType(field),
                           Width = GetCellWidth(context, field.Prompt),
                           LinkUrl = GetLinkUrl(context, field),
                           GetLinkParamValue = () => GetLinkParamValue(context, field),
                       };
        }

        private static string GetLinkParamValue(GridContext context, IDFField field)
        {
            DFGrid grid = context.Grid;
            string fieldName = field.Name;
            object value;
            // If parameter names are configured for the field, the link carries an array of those
            // fields' values from the current row. Otherwise it carries only the value of the
            // field at the grid's KeyFieldIndex.
            if (context.Grid.ColumnLinkParamNames.ContainsKey(fieldName))
            {
                IList<string> fieldNames = context.Grid.ColumnLinkParamNames[fieldName];
                var values = new List<object>();
                foreach (var name in fieldNames)
                {
                    values.Add(context.DFInfo.Fields[name].GetValue(context.Data));
                }
                value = values.ToArray();
            }
            else
            {
                value = context.DFInfo.Fields[context.Grid.KeyFieldIndex].GetValue(context.Data);
            }
            // LosFormatter turns the single value or the array into the string encoding ASP.NET
            // uses for view state.
            var builder = new StringBuilder();
            using (var writer = new StringWriter(builder))
                new LosFormatter().Serialize(writer, value);
            return builder.ToString();
        }

        private static string GetLinkUrl(GridContext context, IDFField field)
        {
            if (context.Grid.ColumnLinkUrls == null) return null;

            string url;
            // A match on the field name wins, and the prompt is tried only as a fallback. If
            // neither key is present, url stays null and null is returned.
            if (context.Grid.ColumnLinkUrls.TryGetValue(field.Name, out url))
            {
                return url; 
            }

            context.Grid.ColumnLinkUrls.TryGetValue(field.Prompt, out url);
            return url; 
        }

        private static string GetCellWidth(GridContext context, string prompt)
        {
            // The width comes from the settings entry for the prompt. With no settings, or no
            // entry for the prompt, the cell gets null.
            if (context.Grid.Set != null)
            {
                DataGrids.DFGridColumnSet set = context.Grid.Set[prompt];
                if (set != null) return set.Width;
            }
            return null;
        }

    }
}
