/*
 * Builds a two-column form of name, password and remark boxes. On 确定 it sends their text, with the
 * browser's address, to the main system's user-creation call, then redirects to the user list with
 * an alert. Both checks run while the form is being built.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Pages;

namespace FendaVan.Web.Pages.Tools
{
    /// <summary>
    /// The page that UserManage's 新建用户 opens: a user's name, password and remark, created on the main system
    /// (Wpf/Users/Create, which logs it), then back to the user list.
    /// </summary>
    internal sealed class NewUser : ServerPage
    {
        protected override void InitForm(HtmlForm form)
        {
            // Both checks throw before any control is added, so a refused user gets no form at
            // all.
            if (!UserManage.IsMainSystem)
                throw new Exception("当前系统不是主系统");
            // The role string has the Plugin.Group.Function shape that PluginManager.ResolveRole
            // splits.
            if (!User.IsInRole("System.系统维护.用户管理"))
                throw new Exception("你没有权限使用此功能");

            var panel = form.EAdd(new VLayoutPanel());
            panel.Add(new PageTitle("新建用户"));

            // Two columns by four rows. Add takes column start, column end, row start and row end,
            // so labels sit in column 0, inputs in column 1, and the button alone in row 3 of
            // column 1.
            var table = panel.Add(new TableLayoutPanel(2, 4));
            var name = new TextBox();
            var password = new TextBox { TextMode = TextBoxMode.Password };
            var remark = new TextBox();
            table.Add(0, 1, 0, 1, new SimpleLabel("用户名"));
            table.Add(1, 2, 0, 1, name);
            table.Add(0, 1, 1, 2, new SimpleLabel("密码"));
            table.Add(1, 2, 1, 2, password);
            table.Add(0, 1, 2, 3, new SimpleLabel("备注"));
            table.Add(1, 2, 2, 3, remark);

            table.Add(1, 2, 3, 4, new TSButton("确定", (sender, e) =>
            {
                // The keys are the parameter names sent with the call; ClientIP passes the
                // browser's address along with the form values.
                var para = new DomainSpace();
                para["name"] = name.Text;
                para["password"] = password.Text;
                para["remark"] = remark.Text;
                para["ClientIP"] = Request.UserHostAddress;
                // The path follows the /{system}/Wpf/X pattern of served BL methods. If the call
                // throws, the redirect below never runs and no success alert is shown.
                RemoteBL.Call("/MainSystem/Wpf/Users/Create", para);
                // The name in the alert is read from the box again, after the call.
                AspUtil.RedirectAndAlert(this, "UserManage.aspx", "用户'" + name.Text + "'新建成功");
            }));
        }
    }
}
