/*
 * Two role-theme drop-downs. The first offers the three apply modes and parses the chosen value
 * back into the enum. The second lists stored themes by name, ordered by ID, and loads the chosen
 * theme from storage only when Selected is read.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using FendaVan.WebPluginFramework.Security;

namespace FendaVan.WebPluginFramework.Controls
{
	public class RoleThemeApplyModeComboBox:DropDownList
	{
		public RoleThemeApplyModeComboBox()
		{
			// Each value is the enum member name from ToString, which SelectedMode later parses
			// back.
			Items.Add(new ListItem("覆盖", RoleTheme.ApplyMode.Copy.ToString()));
			Items.Add(new ListItem("增加", RoleTheme.ApplyMode.Add.ToString()));
			Items.Add(new ListItem("减少", RoleTheme.ApplyMode.Remove.ToString()));
		}

		 public RoleTheme.ApplyMode SelectedMode
		{
			// Enum.Parse reverses the ToString values set in the constructor, so any item text can
			// change without affecting the parsed mode.
			get { return (RoleTheme.ApplyMode)Enum.Parse(typeof(RoleTheme.ApplyMode), SelectedValue); }
		}
	}

    public class RoleThemeComboBox:DropDownList
    {
        public RoleTheme Selected
        {
            get
            {
                if (SelectedItem == null) throw new ApplicationException("请先选择模板");
                // The item value is the theme ID as text written by DataBind. Loading it again
                // here means a theme deleted after binding comes back null and is reported below.
                var theme = (RoleTheme)Dmo.Load(typeof(RoleTheme), long.Parse(SelectedItem.Value));
                if (theme == null) throw new ApplicationException("您选择的模板不存在，可能已经被别人删除。");
                return theme;
            }
        }

        public override void DataBind()
        {
            Items.Clear();
            using (var session = Dmo.NewSession())
            {
                var query = new DQueryDom(typeof(RoleTheme));
                query.Columns.Add(DQSelectColumn.Field("ID"));
                query.Columns.Add(DQSelectColumn.Field("Name"));
				// The reader columns follow the order they were added above: index 0 is ID, used
				// as the item value, and index 1 is Name, used as the text.
				query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));
                using (IDQDataReader reader =session.ExecuteReader(query))
                {
                    while (reader.Read())
                        Items.Add(new ListItem((string)reader[1], reader[0].ToString()));
                }
                session.Commit();
            }
        }
    }
}
