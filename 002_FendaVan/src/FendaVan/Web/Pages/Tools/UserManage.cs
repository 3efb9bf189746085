/*
 * Builds a user-administration page: a filterable, multi-select grid of users with columns and
 * buttons for deleting, stopping or starting, regrouping, setting remarks and applying role
 * templates. InitForm assembles everything. The shared query container _qc collects the filter
 * values, and GetQuery turns them into the grid's query, adding controller restrictions and the
 * current plate. Actions on selected rows go through GetSelectedUsers, which reloads each user by
 * ID; most actions then rebind the grid so it shows the change. Several columns and buttons appear
 * only when the MainSystem plugin is installed, the current user is the system user, or role
 * schemas are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils;
using Forks.Utils.Collections;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Pages;
using FendaVan.WebPluginFramework.Security;

namespace FendaVan.Web.Pages.Tools
{
    public class UserManage : ServerPage
    {
        /// <summary>
        /// Shared by CreateQueryPanel, which registers the filter controls under parameter names,
        /// and GetQuery, which builds from their current values.
        /// </summary>
        readonly QueryContainer _qc = QueryContainer.FromResource("FendaVan.WebPluginFramework.Pages.Tools.UserManage.xml");

        /// <summary>
        /// Each filter control is registered with qc under a $-parameter, so a later Build reads
        /// what the user typed or ticked. The search button assigns a fresh query before rebinding;
        /// without that, the grid would keep the query it was constructed with and ignore the new
        /// filter values.
        /// </summary>
        void CreateQueryPanel(VLayoutPanel parent, QueryContainer qc, DFBrowseGrid dg)
        {
            var info = DFInfo.Get(typeof(WpfUser));

            var panel = new HLayoutPanel();
            panel.Add(new DFLabel(info.Fields["Name"]));
            panel.Add(qc.Add(new DFTextBox(info.Fields["Name"]), "$Name"));
            panel.Add(new DFLabel(info.Fields["Remark"]));
            panel.Add(qc.Add(new DFTextBox(info.Fields["Remark"]), "$Remark"));
            panel.Add(qc.Add(new QBECheckBox("显示停用的用户"), "$Stopped"));
            panel.Add(new LiteralControl("&nbsp;&nbsp;"));
            panel.Add(new TSButton("查询", (s, e) =>
                {
                    dg.Query = GetQuery();
                    dg.DataBind();
                }));

            parent.Add(panel);
        }

        /// <summary>
        /// Builds from the current filter values, then lets the controller add conditions based on
        /// CurrentUser. The plate condition is added only when CurrentPlateID is greater than zero,
        /// so zero or a negative ID leaves users of every plate visible.
        /// </summary>
        DQueryDom GetQuery()
        {
            var query = _qc.Build();

            UserManageController.Current.AddUserListConditions(CurrentUser, query);

            if (PlateManager.CurrentPlateID > 0)
            {
                query.Where.Conditions.Add(DQCondition.EQ("Plate_ID", PlateManager.CurrentPlateID));
            }

            return query;
        }

        protected override void InitForm(HtmlForm form)
        {
            var panel = form.EAdd(new VLayoutPanel());

            panel.Add(new PageTitle("用户管理"));

            #region 新建用户

            if (IsMainSystem)
            {
                panel.Add(new RedirectTSButton("新建用户", "NewUser.aspx"), 
                    new VLayoutOption(HorizontalAlign.Right));
            }

            #endregion

            #region 浏览用户

            // This parameter is added before the GetQuery call that seeds the grid below, so even
            // the first query built from _qc includes it.
            if (Wpf.RoleSchemaEnabled)
                _qc.Parameters.Add("$RoleSchema", null);

            // The grid takes its initial query here, and CreateQueryPanel replaces it only when
            // search is pressed.
            var dgUsers = new DFBrowseGrid(new UserEditor(this), GetQuery());

            CreateQueryPanel(panel, _qc, dgUsers);

            dgUsers.MultiSelectionEnabled = true;
            dgUsers.DFGridSetEnabled = false;
            dgUsers.Width = Unit.Percentage(98);

            dgUsers.Columns.Add(new DFBrowseGridAutoColumn(new[] { "ID", "Stopped", "Plate_ID", "Plate_Name" }));
            // Runs one query per displayed row to list that user's group names, opening and
            // disposing a session each time. The first flag puts commas only between names: groups
            // A and B render as "A,B", and a user with no groups gets an empty cell.
            dgUsers.Columns.EAdd(new DFBrowseGridCustomExtColumn((row, cell, rowIndex) =>
            {
                var user = (long)row["ID"];

                var query = new DQueryDom(new JoinAlias(typeof(GroupUser)));

                query.Where.Conditions.Add(DQCondition.EQ("User_ID", user));
                query.Columns.Add(DQSelectColumn.Field("Group_Name"));

                using (var session = Dmo.NewSession())
                using (var reader = session.ExecuteReader(query))
                {
                    var first = true;

                    while (reader.Read())
                    {
                        if (first)
                        {
                            first = false;
                        }
                        else
                        {
                            cell.Controls.Add(new LiteralControl(","));
                        }

                        cell.Controls.Add(new LiteralControl(reader[0].ToString()));
                    }
                }
            })).HeaderText = "用户组";

            // The password-change link column exists only when the MainSystem plugin is installed
            // and the viewer is the system user.
            if (IsMainSystem && CurrentUser.IsSystem)
            {
                dgUsers.Columns.EAdd(new DFBrowseGridRedirectLinkColumn("修改密码", "AdminChangePwd.aspx?ID=")
                ).HeaderText = "修改密码";
            }

            var manage = dgUsers.Columns.EAdd(new DFBrowseGridRedirectLinkColumn("用户授权", "RoleManage.aspx?ID="));

            manage.HeaderText = "用户授权";
            // Hides the authorization link on rows whose RoleSchema is a custom permission set, as
            // judged by WpfUser.RoleSchemaIsCustomPermissionSet.
            manage.IfVisible = row =>
            {
                var roleSchema = (string)row["RoleSchema"];
                return !WpfUser.RoleSchemaIsCustomPermissionSet(roleSchema);
            };

            if (Wpf.RoleSchemaEnabled && IsMainSystem && CurrentUser.IsSystem)
            {
                dgUsers.Columns.EAdd(new DFBrowseGridRedirectLinkColumn("改变类型", "RoleSchemaChange.aspx?ID="))
                    .HeaderText = "改变类型";
            }

            if (PlateManager.PlateEnabled)
            {
                // Shows the plate name and, on the main system only, a change link whose URL
                // carries the row ID with a timestamp added by AspUtil.
                dgUsers.Columns.EAdd(new DFBrowseGridCustomExtColumn((row, cell, rowIndex) =>
                {
                    cell.Controls.Add(
                        new LiteralControl(string.Format("{0}", row["Plate_Name"])));

                    if (IsMainSystem)
                    {
                        cell.Controls.Add(new LiteralControl(" "));

                        var id = row["ID"].ToString();
                        var change = new HyperLink { Text = "改变" };
                        change.NavigateUrl = AspUtil.AddTimeStampToUrl("PlateChange.aspx?ID=" + id);
                        cell.Controls.Add(change);
                    }
                })).HeaderText = "板块";
            }

            if (IsMainSystem)
            {
                var lockCol = dgUsers.Columns.EAdd(new LockCol());

                lockCol.HeaderText = "停用启用";

                // The current Stopped value decides the action: a stopped user is started, an
                // active one is stopped. The grid is rebound afterwards so the link text and the
                // Stopped value reflect the new state.
                lockCol.Command += (sender, e) =>
                    {
                        var stopped = (bool)e.Row["Stopped"];
                        var username = (string)e.Row["Name"];

                        BL_UserStartOrStop(stopped, username);

                        dgUsers.DataBind();
                    };
            }

            panel.Add(dgUsers);

            #endregion

            #region 用户组管理

            // One horizontal row holds the group, remark and template controls, all of which act
            // on the grid's selected users.
            var hPanel = panel.Add(new HLayoutPanel());
            SetGroup(dgUsers, hPanel);

            #endregion

            // Empty 50-pixel labels act as spacers between the control groups.
            hPanel.Add(new Label()).Width = Unit.Pixel(50);
            var remarkBox = hPanel.Add(new TextBox());
            hPanel.Add(new TSButton(new SetRemarkAction(remarkBox, dgUsers)));

            hPanel.Add(new Label()).Width = Unit.Pixel(50);
            var cbbRoleTheme = hPanel.Add(new RoleThemeComboBox());
            var applyMode = hPanel.Add(new RoleThemeApplyModeComboBox());
            hPanel.Add(new TSButton(new UseTemplateAction(cbbRoleTheme, applyMode, dgUsers)));
        }

        /// <summary>
        /// With exactly one entry in SystemNames.Current, the change is made through the local
        /// IUserBL. Otherwise the remote MainSystem Start or Stop endpoint is called with the user
        /// name in "name".
        /// </summary>
        private static void BL_UserStartOrStop(bool stopped, string username)
        {
            if (SystemNames.Current.Count == 1)
            {
                BL_UserStartOrStop_OnAzure(stopped, username);
            }
            else
            {
                var para = new DomainSpace();
                para["name"] = username;

                if (stopped)
                {
                    RemoteBL.Call("/MainSystem/Wpf/Users/Start", para);
                }
                else
                {
                    RemoteBL.Call("/MainSystem/Wpf/Users/Stop", para);
                }
            }
        }

        /// <summary>
        /// Looks the user up by name, then applies the same rule as the caller: Start when
        /// currently stopped, Stop otherwise.
        /// </summary>
        private static void BL_UserStartOrStop_OnAzure(bool stopped, string username)
        {
            var bl = BIFactory.Create<IUserBL>();
            var user = bl.Get(username);

            if (stopped)
                bl.Start(user);
            else
                bl.Stop(user);
        }

        /// <summary>
        /// The ChoiceBox lists the choices of data kind "Wpf_Groups", and its Value is parsed as a
        /// long group ID. Both buttons throw if no group is chosen. They check edit permission for
        /// every selected user before calling the group BL, so a failure on any user stops the
        /// action before the group is changed. With no rows selected, an empty ID list is passed.
        /// </summary>
        void SetGroup(DFBrowseGrid grid, HLayoutPanel hPanel)
        {
            hPanel.Add(new SimpleLabel("用户组"));

            var box = new ChoiceBox();

            hPanel.Add(box);
            box.DataKind = "Wpf_Groups";

            var add = new TSButton("添加");
            hPanel.Add(add);
            add.Click += (sender, e) =>
                {
                    if (box.IsEmpty) throw new Exception("没有选择用户组");

                    var users = GetSelectedUsers(grid);

                    foreach (var user in users)
                    {
                        UserManageController.Current.CheckUserEditPermission(CurrentUser, user.ID);
                    }

                    var bl = BIFactory.Create<IGroupBL>();
                    bl.AddUsers(long.Parse(box.Value), users.Select(item => item.ID).ToList());

                    grid.DataBind();
                };

            var remove = new TSButton("移除");
            hPanel.Add(remove);
            remove.Click += (sender, e) =>
                {
                    if (box.IsEmpty) throw new Exception("没有选择用户组");

                    var users = GetSelectedUsers(grid);

                    foreach (var user in users)
                    {
                        UserManageController.Current.CheckUserEditPermission(CurrentUser, user.ID);
                    }

                    var bl = BIFactory.Create<IGroupBL>();
                    bl.RemoveUsers(long.Parse(box.Value), users.Select(item => item.ID).ToList());

                    grid.DataBind();
                };
        }        

        /// <summary>
        /// True when the MainSystem plugin is installed; many columns and actions on this page
        /// depend on it.
        /// </summary>
        internal static bool IsMainSystem
        {
            get { return PluginManager.Current.Installed("MainSystem"); }
        }

        #region Nested Classes

        /// <summary>
        /// Serves as the grid's data editor. The row named "system" cannot be deleted. Delete looks
        /// the user up by name, deletes it and alerts the page. Load fills one page of data through
        /// DFDataAdapter using the grid's load arguments.
        /// </summary>
        sealed class UserEditor : IDFDataTableEditor
        {
            readonly UserManage mPage;

            public UserEditor(UserManage page)
            {
                mPage = page;
            }

            #region IDFDataTableEditor 成员

            public bool CanDelete(DFDataRow row)
            {
                return (string)row["Name"] != "system";
            }

            public void Delete(DFDataRow row)
            {
                var name = (string)row["Name"];

                var bl = BIFactory.Create<IUserBL>();
                var user = bl.Get(name);

                bl.Delete(user);

                AspUtil.Alert(mPage, "用户'" + name + "'成功删除！");
            }

            public PagedDFDataTable Load(LoadArguments args)
            {
                var adapter = new DFDataAdapter(args);

                return adapter.PagedFill();
            }

            #endregion
        }

        /// <summary>
        /// Renders a link per row labelled 启用 when the user is stopped and 停用 otherwise, disabled
        /// for the row with ID 1. Clicking it raises Command with the row, and InitForm's handler
        /// performs the start or stop.
        /// </summary>
        sealed class LockCol : DFBrowseGridExtColumn
        {
            public override void BuildCell(DFDataRow row, HtmlTableCell cell)
            {
                var hyst = cell.EAdd(new LinkButton
                {
                    Text = (bool)row["Stopped"] ? "启用" : "停用",
                    Enabled = ((long)row["ID"] != 1)
                });

                hyst.Command += (sender, e) =>
                    {
                        OnCommand(new DFBrowseGridItemEventArgs(row));
                    };
            }

            public event EventHandler<DFBrowseGridItemEventArgs> Command;

            /// <summary>
            /// Raises the event only when at least one handler is attached.
            /// </summary>
            void OnCommand(DFBrowseGridItemEventArgs e)
            {
                if (Command != null)
                    Command(this, e);
            }
        }

        #endregion

        /// <summary>
        /// Reloads each selected row as a WpfUser through IUserBL.GetByID, in the order
        /// GetSelectedItems returns them. It returns an empty list when nothing is selected.
        /// </summary>
        static IList<WpfUser> GetSelectedUsers(DFBrowseGrid dgUsers)
        {
            var users = new List<WpfUser>();

            var bl = BIFactory.Create<IUserBL>();

            foreach (DFDataRow item in dgUsers.GetSelectedItems())
            {
                users.Add(bl.GetByID((long)item["ID"]));
            }
            return users;
        }

        /// <summary>
        /// Binds only on the first request; on postbacks each handler rebinds the grid itself after
        /// changing data.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
                DataBind();
        }

        /// <summary>
        /// Applies the role theme chosen in the combo box to every selected user, in the chosen
        /// apply mode, then alerts the affected names one per line. It does not rebind the grid.
        /// </summary>
        sealed class UseTemplateAction : ServerAction
        {
            readonly RoleThemeComboBox cbbRoleTheme;
            readonly DFBrowseGrid dgUsers;
            readonly RoleThemeApplyModeComboBox applyMode;

            public UseTemplateAction(RoleThemeComboBox cbb, RoleThemeApplyModeComboBox cbbApplyMode, DFBrowseGrid users)
                : base("使用模板")
            {
                cbbRoleTheme = cbb;
                applyMode = cbbApplyMode;
                dgUsers = users;
            }

            public override void Execute(object sender, EventArgs e)
            {
                var rt = cbbRoleTheme.Selected;
                var users = GetSelectedUsers(dgUsers);

                foreach (var user in users)
                {
                    rt.Apply(user, applyMode.SelectedMode);
                }

                AspUtil.Alert(this.Page, "对下列用户使用了'" + rt.Name + "'模板:\n" + string.Join("\n", users.Select(x => x.Name)));
            }
        }

        /// <summary>
        /// Sends one remote SetRemark call per selected user, giving all of them the same text from
        /// the box. The path uses Wpf.SubSystem, so a subsystem named X gives
        /// "/X/Wpf/Users/SetRemark". It then lists the affected names and rebinds the grid so the
        /// new remarks show.
        /// </summary>
        sealed class SetRemarkAction : ServerAction
        {
            readonly TextBox txtRemark;
            readonly DFBrowseGrid dgUsers;

            public SetRemarkAction(TextBox remark, DFBrowseGrid users)
                : base("设置备注")
            {
                this.txtRemark = remark;
                this.dgUsers = users;
            }

            public override void Execute(object sender, EventArgs e)
            {
                var remark = txtRemark.Text;

                // This BL instance is not used by the loop below; GetSelectedUsers creates its
                // own.
                var bl = BIFactory.Create<IUserBL>();
                var users = GetSelectedUsers(this.dgUsers);

                foreach (var user in users)
                {
                    var relativePath = string.Format("/{0}/Wpf/Users/SetRemark", Wpf.SubSystem);
                    var para = new DomainSpace();
                    para.Add("Username", user.Name);
                    para.Add("Remark", remark);

                    RemoteBL.Call(relativePath, para);
                }

                AspUtil.Alert(this.Page, "对下列用户设置了备注:\n" + string.Join("\n", users.Select(x => x.Name)));

                dgUsers.DataBind();
            }
        }
    }
}
