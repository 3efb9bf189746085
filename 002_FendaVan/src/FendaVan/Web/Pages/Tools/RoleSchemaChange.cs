/*
 * Lets an administrator pick a user and give that user a different role schema. InitForm refuses
 * to build the page unless this is the main system and the current user has the user-management
 * role. It then lays out a user chooser, a schema selector and a confirm button. Choosing a user
 * posts back and preselects that user's current schema, and OnLoad does the same on the first
 * request when an ID is passed in the query string. Confirming sends the user name and the chosen
 * schema to a remote call, then redirects back to this page with the user's ID.
 */
using System;
using System.Web.UI;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebControls2;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;

namespace FendaVan.Web.Pages.Tools
{
    sealed class RoleSchemaChange : ServerPage 
    {
        private ChoiceBox userSelect;
        private DropDownList roleSchemaList;

        //类型转换到身份
        private static readonly IUserBL userbl = BIFactory.Create<IUserBL>();

        protected override void InitForm(HtmlForm form)
        {
            if (!UserManage.IsMainSystem)
                throw new Exception("当前系统不是主系统");
            if (!User.IsInRole("System.系统维护.用户管理"))
                throw new Exception("你没有权限使用此功能");

            //用户权限管理容器 <User>
            VLayoutPanel LP = new VLayoutPanel();
            form.Controls.Add(LP);

            //标题添加
            LP.Add(new LiteralControl("<h1>用户类型改变</h1>"));

            //表格布局
            TableLayoutPanel TP = new TableLayoutPanel(2, 10);
            LP.Add(TP);

            //用户选择下拉菜单（重置页面）
            userSelect = new ChoiceBox("Wpf_Users");
            userSelect.AutoPostBack = true;
            userSelect.EnableTopItem = false;
            userSelect.EnableInputArgument = true;
            // Keeps the schema selector in step with the chosen user by loading that user and
            // selecting their current schema.
            userSelect.SelectedValueChanged += delegate
            {
                WpfUser user = userbl.GetByID(Convert.ToInt64(userSelect.Value));
                roleSchemaList.SelectedValue = user.RoleSchema;
            };
            //选择用户指定角色
            TP.Add(0, 1, 0, 1, new LiteralControl("用户:"));
            TP.Add(1, 2, 0, 1, userSelect);

            //选择角色模板
            TP.Add(0, 1, 1, 2, new LiteralControl("身份:"));
            // Held through its DropDownList type, so only list members such as SelectedValue and
            // DataBind are used on it.
            roleSchemaList = new RoleSchemaSelector("default");

            TP.Add(1, 2, 1, 2, roleSchemaList);

            //确认按钮
            TSButton confirmButton = new TSButton("确定");
            TP.Add(1, 2, 2, 3, confirmButton);

            //事件
            confirmButton.Click += delegate
            {
                WpfUser user = userbl.GetByID(Convert.ToInt64(userSelect.Value));
                string role = roleSchemaList.SelectedValue;
                BL_RoleSchemaChange(user, role);
                // Redirecting with the user's ID makes OnLoad preload that user on the next
                // request, so the page shows the schema just set.
                AspUtil.RedirectAndAlert(this, "RoleSchemaChange.aspx?ID=" + user.ID, "设定用户身份成功");
            };
        }

        /************************************** 后台处理函数 **********************************************/

        /// <summary>
        /// 改变用户角色
        /// </summary>
        private static void BL_RoleSchemaChange(WpfUser user, string roleSchema)
        {
            // The change goes out as named values to the main system's remote endpoint instead of
            // through userbl, and it identifies the user by name, not by ID.
            DomainSpace doma = new DomainSpace();
            doma.Add("UserName", user.Name);
            doma.Add("RoleSchema", roleSchema);
            RemoteBL.Call("/MainSystem/Wpf/Users/SetRoleSchema", doma);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack) 
            {
                // On the first load only, an ID in the query string, such as the one added by the
                // confirm redirect, fills the chooser with that user's ID and name and selects
                // their schema.
                if (!string.IsNullOrEmpty(Request.QueryString["ID"]))
                {
                    WpfUser user = userbl.GetByID(Convert.ToInt64(Request.QueryString["ID"]));
                    userSelect.Value = user.ID.ToString();
                    userSelect.DisplayValue = user.Name;
                    roleSchemaList.SelectedValue = user.RoleSchema;
                }
                // Runs on the first request only, after any selection taken from the query string
                // above has been assigned.
                roleSchemaList.DataBind();
            }
        }
    }
}
