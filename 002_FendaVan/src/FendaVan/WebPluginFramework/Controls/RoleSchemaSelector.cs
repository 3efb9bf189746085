/*
 * Drop-down list that, on each DataBind, is refilled from the configured role schemas, showing
 * display names, carrying schema names as values and preselecting the schema given to the
 * constructor.
 */
using System.Web.UI.WebControls;

namespace FendaVan.WebPluginFramework.Controls
{
	public class RoleSchemaSelector:DropDownList 
	{
        private readonly string mDefaultRoleSchema;

	    public RoleSchemaSelector(string defaultRoleSchema)
		{
            mDefaultRoleSchema = defaultRoleSchema;
		}

        public override void DataBind()
		{
			this.Items.Clear();

			foreach (RoleSchema schema in Wpf.Settings.RoleSchemas)
			{
				var item = new ListItem(schema.DisplayName, schema.Name);
				this.Items.Add(item);
				// Selection is decided per item by exact, case-sensitive name equality, so a null
				// or unmatched default leaves no item marked.
				item.Selected = schema.Name == mDefaultRoleSchema;
			}

        	base.DataBind();
		}
	}
}
