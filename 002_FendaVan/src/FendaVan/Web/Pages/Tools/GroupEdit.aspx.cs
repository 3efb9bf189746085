/*
 * Shows the members of one user group to users in the user-management role. InitForm loads the
 * group named by the ID query-string value through IGroupBL, prints its name and member count, and
 * sets up a DataList over the group's users. OnLoad then data-binds the page, which fills the
 * list, using Template1 to print each member's user name.
 */
namespace FendaVan.Web.Pages.Tools
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Net.Mail;
    using System.Security;
    using System.Security.Principal;
    using System.Web.Security;
    using FendaVan.WebPluginFramework;
    using FendaVan.WebPluginFramework.Security;
    using FendaVan.WebPluginFramework.Pages;
    using FendaVan.WebPluginFramework.Controls;
    using Forks.EnterpriseServices.BusinessInterfaces;
    using Forks.EnterpriseServices;
    using Forks.EnterpriseServices.DataForm;
    using Forks.EnterpriseServices.DomainObjects2;
    using Forks.Utils;
    using FendaVan.WebControls2;

    public class GroupEdit : ServerPage
    {
        protected override void InitForm(System.Web.UI.HtmlControls.HtmlForm form)
        {
            // The role is checked before the group is loaded, so an unauthorised request never
            // reaches the business layer.
            if (!User.IsInRole("System.系统维护.用户管理"))
                throw new AppSecurityException();

            IGroupBL bl = BIFactory.Create<IGroupBL>();
            FendaVan.WebPluginFramework.Security.Group group;
            // long.Parse throws when ID is missing or is not a whole number, so the page cannot
            // open without a valid ID.
            group = bl.Load(long.Parse(Request.QueryString["ID"]));

            VLayoutPanel vBox = new VLayoutPanel();
            form.Controls.Add(vBox);
            vBox.Add(new LiteralControl("<h1>用户组查看</h1>"));
            vBox.Add(new LiteralControl(string.Format("<b>{0}</b>用户组共有用户{1}名", group.Name, group.Users.Count)));

            DataList dl = new DataList();
            dl.Width = Unit.Percentage(100d);
            // Members are laid out five per row, left to right. For example, twelve users give
            // three rows, and the last row holds two.
            dl.RepeatColumns = 5;
            dl.RepeatDirection = RepeatDirection.Horizontal;
            vBox.Add(dl);

            dl.DataSource = group.Users;
            dl.ItemTemplate = new Template1();            
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Binding the whole page on every request is what fills the DataList; InitForm only
            // sets its data source and template.
            this.DataBind();

        }


        private class Template1
            : ITemplate
        {
            private LiteralControl literal;

            /// <summary>
            /// Each item gets a new literal, which is filled when that item data-binds.
            /// </summary>
            public void InstantiateIn(Control container)
            {
                literal = new LiteralControl();
                container.Controls.Add(literal);
                container.DataBinding += new EventHandler(container_DataBinding);
            }

            void container_DataBinding(object sender, EventArgs e)
            {
                DataListItem item = (DataListItem)sender;
                // The data item is expected to be a GroupUser, since the list's source is
                // group.Users.
                GroupUser groupUser = item.DataItem as GroupUser;

                literal.Text = groupUser.User_Name;
            }
        }

    }
}
