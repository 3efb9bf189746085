using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Pages;

namespace FendaVan.Web.Pages.Tools
{
    /// <summary>
    /// The page that UserManage's 修改密码 opens for the user system: sets the password of the user ?ID= without the
    /// old one (IUserBL.ChangePassword_Admin, logged as 设置密码), then back to the user list.
    /// </summary>
    internal sealed class AdminChangePwd : ServerPage
    {
        protected override void InitForm(HtmlForm form)
        {
            if (!UserManage.IsMainSystem || !CurrentUser.IsSystem)
                throw new Exception("你没有权限使用此功能");

            var bl = BIFactory.Create<IUserBL>();
            var user = bl.GetByID(Convert.ToInt64(Request.QueryString["ID"]));

            var panel = form.EAdd(new VLayoutPanel());
            panel.Add(new PageTitle("修改密码"));

            var table = panel.Add(new TableLayoutPanel(2, 3));
            var password = new TextBox { TextMode = TextBoxMode.Password };
            table.Add(0, 1, 0, 1, new SimpleLabel("用户名"));
            table.Add(1, 2, 0, 1, new Label { Text = user.Name });
            table.Add(0, 1, 1, 2, new SimpleLabel("新密码"));
            table.Add(1, 2, 1, 2, password);

            table.Add(1, 2, 2, 3, new TSButton("确定", (sender, e) =>
            {
                bl.ChangePassword_Admin(user, password.Text);
                AspUtil.RedirectAndAlert(this, "UserManage.aspx", "用户'" + user.Name + "'的密码已修改");
            }));
        }
    }
}
