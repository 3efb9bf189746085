/*
 * Builds an administration page that lists user groups in a grid and has a row of controls for
 * adding a new group. The grid can delete rows and links to edit and authorization pages. InitForm
 * rejects users without the user-management role and then builds the layout. OnLoad gives the grid
 * its query from an embedded XML resource and binds it on the first request only. Adding a group
 * inserts it through IGroupBL and rebinds the grid, while deletions from the grid go through the
 * nested GroupManageEditor, which deletes by ID and rebinds the whole page.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebControls2;
using Forks.EnterpriseServices;
using FendaVan.WebPluginFramework.Security;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.Utils.Collections;
using FendaVan.WebPluginFramework;

namespace FendaVan.Web.Pages.Tools
{
    class GroupManage: ServerPage
    {
        /// <summary>
        /// Created in InitForm and read in OnLoad, so InitForm has to run before OnLoad; a query is
        /// built from it only on the first, non-postback request.
        /// </summary>
        QueryContainer queryContainer;
        DFBrowseGrid grid;

        protected override void InitForm(HtmlForm form)
        {
            //验证是否有权限
            if (!User.IsInRole("System.系统维护.用户管理")) throw new FendaVan.WebPluginFramework.Security.AppSecurityException();

            //创建一个垂直布局的子面板
            VLayoutPanel LP = new VLayoutPanel();
            form.Controls.Add(LP);

            //标题添加
            LP.Add(new LiteralControl("<h1>用户组管理</h1>"));
                        
            //抽取查询条件文件
            queryContainer = QueryContainer.FromResource("FendaVan.WebPluginFramework.Pages.Tools.GroupManage.xml");
            //建立网格，使用查询文件
            grid = new DFBrowseGrid(new GroupManageEditor(this));
            grid.DFGridSetEnabled = false;
            //设置属性（是否可以通过网格删除数据行）
            grid.AllowDeletion = true;
            grid.Columns.EAdd(new DFBrowseGridColumn("Name")).HeaderText = "用户组名";
            //添加列（链接设置对话框）
            grid.Columns.EAdd(new DFBrowseGridColumn("RoleSchema")).HeaderText = "用户类型";
            // Each row gets a link to RoleManage.aspx built from this URL prefix, with Group=1
            // marking that a group, not a user, is being authorized.
            grid.Columns.Add(new DFBrowseGridRedirectLinkColumn("用户组授权", "RoleManage.aspx?Group=1&ID=", true) { HeaderText = "操作" });
            grid.Width = System.Web.UI.WebControls.Unit.Percentage(100);
            grid.DetailPage = "GroupEdit.aspx";
            //用户界面设置
            grid.Width = Unit.Percentage(100);
            LP.Add(grid);

            //水平布局面板
            HLayoutPanel HLP = new HLayoutPanel();
            LP.Add(HLP);

            //文本输入框（新增用户组）
            TextBox groupNameInput = HLP.Add(new TextBox());
            //下拉选项（新增用户类型）
            DropDownList userTypeSelect = HLP.Add(new DropDownList());
            // Adds one list item per configured role schema: the display name is shown and the
            // schema's Name is the posted value, which becomes the new group's RoleSchema.
            foreach (RoleSchema s in FendaVan.WebPluginFramework.Wpf.Settings.RoleSchemas) 
            {
                userTypeSelect.Items.Add(new ListItem(s.DisplayName, s.Name));
            }

            //新增按钮
            TSButton addUserGroupButton = HLP.Add(new TSButton("新增"));
            addUserGroupButton.Click += delegate
            {
                IGroupBL groupbl = BIFactory.Create<IGroupBL>();
                Group nameUserGroup = new Group();
                nameUserGroup.Name = groupNameInput.Text.Trim();
                nameUserGroup.RoleSchema = userTypeSelect.SelectedValue;
                groupbl.Insert(nameUserGroup);
                AspUtil.Alert(this, "用户组新增成功");
                // The grid is rebound so the inserted group shows at once, and the name box is
                // cleared so the next entry starts empty.
                grid.DataBind();
                groupNameInput.Text = string.Empty;
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // The query is built only on the first request; the add handler and Delete rebind
                // on postbacks without setting it again.
                grid.Query = queryContainer.Build();
                grid.DataBind();
            }
        }

        /// <summary>
        /// 用户组数据表编辑类
        /// </summary>
        class GroupManageEditor : IDFDataTableEditor
        {
            Page mPage;

            public GroupManageEditor(Page page)
            {
                mPage = page;
            }

            public PagedDFDataTable Load(LoadArguments args)
            {
                // Fills one page of rows from the paging and query arguments that the grid passes
                // in.
                DFDataAdapter adapter = new DFDataAdapter(args);
                return adapter.PagedFill();
            }

            public bool CanDelete(DFDataRow row)
            {
                return true;
            }

            public void Delete(DFDataRow row)
            {
                // Name is read before the delete so the confirmation message can still show it
                // once the group is gone.
                long groupId = Convert.ToInt64(row["ID"]);
                string name = (string)row["Name"];
                IGroupBL groupbl = BIFactory.Create<IGroupBL>();
                groupbl.Delete(groupId);
                mPage.DataBind();
                AspUtil.Alert(mPage, string.Format("删除用户组{0}成功", name));
            }
        }
    }
}
