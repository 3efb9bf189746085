/*
 * A WebForms page that grants permissions to one user, or to a group when the query string has
 * Group=1, chosen by the ID parameter. InitForm checks the caller's role and builds a
 * RoleManageView with one tab per plugin. Each tab holds a PluginRolePanel table of function
 * groups, and each group is a FunctionGroupPanel of FunctionCheckBoxes that map to bit masks. The
 * role list is loaded lazily through the LoadRoles delegate and kept in ViewState. GetFromUI
 * merges checkbox state back into that list before saving, applying a template or saving a
 * template. Templates (RoleTheme) are created, applied and deleted through Dmo sessions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.Utils;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Controls;
using FendaVan.WebPluginFramework.Plugins;
using FendaVan.WebPluginFramework.Security;
using FendaVan.WebPluginFramework.Pages;

namespace FendaVan.Web.Pages.Tools
{
    public class RoleManage : ServerPage
    {
        protected RoleManageView mRolePageView;
        private RoleThemeComboBox cbbThemes;
        private ChoiceBox cbbUsers;
        private RoleThemeApplyModeComboBox cbbThemeMode;
        /// <summary>
        /// Cache for TargetEditing; it stays null until the first access in each request.
        /// </summary>
        private RoleTarget mTarget;

        /// <summary>
        /// A subclass must have, as its direct base type, the MapToUserRoleManagePage generic from
        /// this assembly, or construction throws. Comparing against the open generic's Name works
        /// because a closed form such as MapToUserRoleManagePage&lt;A,B&gt; has the same Name,
        /// MapToUserRoleManagePage`2. Only the direct base is checked, so a class deriving from a
        /// subclass of that generic fails.
        /// </summary>
        public RoleManage()
        {
            if (GetType() != typeof (RoleManage))
            {
                var mapPageGenericArguments = typeof (MapToUserRoleManagePage<,>);
                if (GetType().BaseType.Name != mapPageGenericArguments.Name || 
                    GetType().BaseType.Assembly != typeof(RoleManage).Assembly)
                {
                    throw new Exception("从RoleManage继承的页面也必须继承MapToUserRoleManagePage");
                }
            }
        }

        /// <summary>
        /// True only for Group=1 exactly; any other value, or no parameter at all, means a single
        /// user is edited.
        /// </summary>
        protected bool IsGroup
        {
            get { return Request.QueryString["Group"] == "1"; }
        }

        /// <summary>
        /// Copies each group role into a UserRole with the same plugin, bits and group name, so
        /// group and user roles can be handled as one RoleBase list. The foreach casts every
        /// element to RoleBase, so any other item type throws InvalidCastException.
        /// </summary>
        protected static DmoCollection<UserRole> ConvertGroupRoles(IList groupRoles)
        {
            var result = new DmoCollection<UserRole>();
            foreach (RoleBase item in groupRoles)
            {
                result.Add(new UserRole
                               {
                                   Plugin = item.Plugin,
                                   RoleBits = item.RoleBits,
                                   RoleGroup = item.RoleGroup
                               });
            }
            return result;
        }

        /// <summary>
        /// Handed to RoleManageView as its loader, not called here. It runs only when the view
        /// finds no role list in ViewState.
        /// </summary>
        protected virtual IList<RoleBase> LoadRoles()
        {
            var roles = (IsGroup ? ConvertGroupRoles(TargetEditing.Group.UserRoles) : BIFactory.Create<IRoleBL>().GetAll(TargetEditing.User));
            return roles.Select(item => (RoleBase)item).ToList();
        }

        /// <summary>
        /// The current user must hold this role to open the page; InitForm enforces it.
        /// </summary>
        protected virtual string RoleName
        {
            get { return "System.系统维护.用户管理"; }
        }

        protected virtual string LogicName
        {
            get { return IsGroup ? "用户组" : "用户"; }
        }

        /// <summary>
        /// The permission check runs before any control is built, so a caller without RoleName gets
        /// an AppSecurityException and no UI.
        /// </summary>
        protected override void InitForm(HtmlForm form)
        {
            if (User.IsInRole(RoleName) == false)
                throw new AppSecurityException();
            
            var main = new VLayoutPanel();
            main.Add(new PageTitle(LogicName + "授权"));

            // RoleSchmaName reads TargetEditing, so the user or group is loaded at this point; the
            // roles themselves are still not loaded.
            mRolePageView = main.Add(new RoleManageView(RoleSchmaName, LoadRoles), new VLayoutOption());

            var layout = new HLayoutPanel();
            layout.Add(new SimpleLabel(LogicName));
            cbbUsers = layout.Add(CreateCbbSwitchUsers());
            layout.Add(new TSButton("保存", btnSave_Click));
            layout.Add(new LiteralControl("<table width='100px'></table>"));
            cbbThemes = layout.Add(new RoleThemeComboBox());
            cbbThemeMode = layout.Add(new RoleThemeApplyModeComboBox());
            layout.Add(CreateLoadTemplateButton());
            layout.Add(CreateSaveTemplateButton());
            layout.Add(CreateDeleteTemplateButton());

            
            // The link fragment is the system name, "System" and the target's name joined by
            // commas, e.g. "MainSystem,System,admin" for a user named admin.
            var hrefTarget = "role-manager.html#" + PluginManager.Current.SystemName + ",System," 
                +(IsGroup ? TargetEditing.Group.Name : TargetEditing.User.Name);
            // Outside MainSystem, three parent-directory steps and "Tools/" are prefixed to the
            // relative link.
            if (PluginManager.Current.SystemName != "MainSystem")
            {
                hrefTarget = "../../../Tools/" + hrefTarget;
            }
            // The target is attribute-encoded, so quotes or ampersands in a user or group name
            // cannot break the href.
            layout.Add(new LiteralControl("&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + HttpUtility.HtmlAttributeEncode(hrefTarget) + "\">新版试用</a>"));

            main.Add(layout);
            form.Controls.Add(main);
        }

        protected virtual string GroupDataKind
        {
            get { return "Wpf_Groups"; }
        }

        protected virtual string UserDataKind
        {
            get { return "Wpf_Users"; }
        }

        protected virtual ChoiceBox CreateCbbSwitchUsers()
        {
            var result = new ChoiceBox(IsGroup ? GroupDataKind : UserDataKind)
            {
                AutoPostBack = true,
                EnableTopItem = false,
                EnableInputArgument = true
            };
            ((AggregateControl)result).Width = Unit.Pixel(150);
            // Choosing another entry redirects to the current raw URL with ID set to the chosen
            // value, so the whole page reloads for the new target.
            result.SelectedValueChanged += (sender, e) =>
                                               {
                                                   ChoiceBox cbb = (ChoiceBox) sender;
                                                   var url = AspUtil.UpdateUrlParam(cbb.Page.Request.RawUrl, "ID",cbb.Value);
                                                   AspUtil.Redirect(url);
                                               };
            return result;
        }

        /// <summary>
        /// Deletes the selected template in its own session, then rebinds the theme list so the
        /// template disappears from it.
        /// </summary>
        private Control CreateDeleteTemplateButton()
        {
            return new TSButton("删除模板", (_, __) =>
                                            {
                                                var theme = cbbThemes.Selected;
                                                using (var session = Dmo.NewSession())
                                                {
                                                    session.AddDelete(theme);
                                                    session.Commit();
                                                }
                                                cbbThemes.DataBind();
                                            });
        }

        private Control CreateLoadTemplateButton()
        {
            // GetFromUI runs first so unsaved checkbox changes are merged into Roles before the
            // template is applied over them in the chosen mode. DataBind then redraws every
            // checkbox from the updated Roles.
            return new TSButton("使用模板", (_, __) =>
                                          {
                                              GetFromUI();
                                              cbbThemes.Selected.Apply(mRolePageView.Roles, cbbThemeMode.SelectedMode);
                                              DataBind();
                                          });
        }

        private Control CreateSaveTemplateButton()
        {
            var result = new InputBoxButton { Text = "保存模板", Prompt = "模板名称" };
            // The new template is built from the current checkboxes, not from the stored Roles,
            // and groups with no checked box are left out of it.
            result.Input += (sender, e) =>
                                {
                                    var theme = new RoleTheme { Name = e.UserInput };
                                    Util.ForeachChild<PluginRolePanel>(mRolePageView, 2, pnl => pnl.GetFromUI(theme.Roles));
                                    using (var session = Dmo.NewSession())
                                    {
                                        session.AddNew(theme);
                                        session.Commit();
                                    }
                                    cbbThemes.DataBind();
                                };
            return result;
        }

        /// <summary>
        /// ViewState "UserID" is preferred; without it the ID query parameter is parsed, which
        /// throws when the parameter is missing or not a number.
        /// </summary>
        private long TargetID
        {
            get
            {
                var targetID = ((long?)ViewState["UserID"]);
                return targetID == null ? long.Parse(Request.QueryString["ID"]) : targetID.GetValueOrDefault();
            }
        }

        protected internal virtual RoleTarget LoadGroupRoleTarget(long targetID)
        {
            var group = BIFactory.Create<IGroupBL>().Load(targetID);
            return new RoleTarget {IsGroup = true, Name = group.Name, Group = group};
        }
        
        protected internal virtual RoleTarget LoadUserRoleTarget(long targetID)
        {
            var user = BIFactory.Create<IUserBL>().GetByID(targetID);
            return new RoleTarget {Name = user.Name, User = user};
        }

        protected RoleTarget TargetEditing
        {
            // The loader chosen by IsGroup receives TargetID, and mTarget is passed by reference
            // to hold the result.
            get { return Converter.CreateIfNull(ref mTarget, () => IsGroup ? LoadGroupRoleTarget(TargetID): LoadUserRoleTarget(TargetID)); }
        }

        private string RoleSchmaName
        {
            get
            {
                // The role schema name stored on the user or group decides which functions
                // RoleManageView shows.
                return TargetEditing.IsGroup ? TargetEditing.Group.RoleSchema : TargetEditing.User.RoleSchema;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Only on the first request: DataBind fills the checkboxes from Roles, which loads
            // them, and the switcher is set to the current target. Postbacks keep the role state
            // in ViewState instead.
            if (IsPostBack == false)
            {
                DataBind();
                cbbUsers.Value = TargetID.ToString();
                cbbUsers.DisplayValue = TargetEditing.Name;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Order matters: the checkbox state must be merged into Roles before Save reads the
            // list.
            GetFromUI();
            Save();
            AspUtil.Alert(this, "保存成功");
        }

        private void GetFromUI()
        {
            mRolePageView.GetFromUI();
        }

        /// <summary>
        /// For a group, its role list is cleared and rebuilt as GroupRole copies, then stored
        /// through IGroupBL.SaveRoles. For a user, CheckUserEditPermission runs before
        /// IRoleBL.SaveAll. Entries whose bits are 0 stay in Roles and are saved too.
        /// </summary>
        protected virtual void Save()
        {
            if (IsGroup)
            {
                var group = TargetEditing.Group;
                group.UserRoles.Clear();
                foreach (var roleBase in mRolePageView.Roles)
                {
                    group.UserRoles.Add(new GroupRole { Plugin = roleBase.Plugin, RoleBits = roleBase.RoleBits, RoleGroup = roleBase.RoleGroup });
                }
                Forks.EnterpriseServices.BusinessInterfaces.BIFactory.Create<IGroupBL>().SaveRoles(group);
            }
            else
            {
                UserManageController.Current.CheckUserEditPermission(CurrentUser, TargetEditing.User.ID);
                BIFactory.Create<IRoleBL>().SaveAll(TargetEditing.User, mRolePageView.Roles);
            }
        }

        private sealed class PluginRolePanel : TableLayoutPanel
        {
            private RoleManageView mRoleManageView;
            private readonly Plugin mPlugin;
            /// <summary>
            /// Static, so it is shared by all panels and all requests; label IDs keep growing and
            /// never repeat within the process.
            /// </summary>
            private static int mIndex;
            
            /// <summary>
            /// The table has groups.Count + 1 rows because row 0 holds the header cells.
            /// </summary>
            public PluginRolePanel(RoleManageView roleManageView, Plugin plugin, IList<FunctionGroup> groups)
                : base(3, groups.Count + 1, TableLayoutFlags.FirstColumn | TableLayoutFlags.UseThead)
            {
                mRoleManageView = roleManageView;
                mPlugin = plugin;
                var option = new TableLayoutOption(HorizontalAlign.Center, VerticalAlign.Middle);
                Add(0, 1, 0, 1, CreateTitle("序号"), option);
                new SelectionExtender(Add(1, 2, 0, 1, CreateTitle("组"), option), this);
                Add(2, 3, 0, 1, CreateTitle("权限"), option);

                // i indexes groups while row starts below the header; the third group (i=2) lands
                // in row 3 and is shown as number 3.
                for (int i = 0, row = 1; i<groups.Count; i++)
                {
                    var groupPanel = new FunctionGroupPanel(groups[i]);
                    Add(0, 1, row, row + 1, new LiteralControl((i + 1).ToString()), option);
                    new SelectionExtender(Add(1, 2, row, row + 1, CreateTitle(groupPanel.mGroup.Name), option), groupPanel);
                    Add(2, 3, row, row + 1, groupPanel,
                                      new TableLayoutOption(HorizontalAlign.Left, VerticalAlign.Middle, Unit.Empty, Unit.Empty, true));
                    row++;
                }
            }

            private static Label CreateTitle(string title)
            {
                var label = new Label { Text = title, ID = "title" + ++mIndex };
                label.Style.Add(HtmlTextWriterStyle.FontWeight, "bold");
                return label;
            }

            /// <summary>
            /// Rebinding redraws from the view's Roles, which may load them on first use.
            /// </summary>
            public override void DataBind()
            {
                ApplyToUI(mRoleManageView.Roles);
            }

            public void ApplyToUI(IList<RoleBase> roles)
            {//用角色数据填充UI
                // Every group panel is cleared first. Then only the first role matching this
                // plugin's name and the group's name sets its bits, and groups with no matching
                // role stay unchecked.
                Util.ForeachChild<FunctionGroupPanel>(this, 2, groupPanel =>
                                                                   {
                                                                       groupPanel.Clear();
                                                                       foreach (var roleBase in roles)
                                                                       {
                                                                           if (roleBase.Plugin == mPlugin.Name &&
                                                                               roleBase.RoleGroup == groupPanel.mGroup.Name)
                                                                           {
                                                                               groupPanel.ApplyToUI(roleBase);
                                                                               break;
                                                                           }
                                                                       }
                                                                   });
            }

            public void GetFromUI(ICollection<ThemeRole> list)
            {//用UI填充角色模板
                // Only groups with at least one checked box become template entries.
                Util.ForeachChild<FunctionGroupPanel>(this, 2, groupPanel =>
                                                                    {
                                                                        var bits = groupPanel.GetFromUI();
                                                                        if (bits != 0)
                                                                            list.Add(new ThemeRole(mPlugin.Name, groupPanel.mGroup.Name, bits));
                                                                    });
            }

            //用UI填充角色
            public void GetFromUI(IList<RoleBase> roles)
            {
                // Updates the bits of the first role matching this plugin and group in place, or
                // appends a new RoleBase when none matches. A fully unchecked group is stored as 0
                // rather than removed. The list is the one held in ViewState, so these in-place
                // changes carry across postbacks.
                Util.ForeachChild<FunctionGroupPanel>(this, 2, groupPanel =>
                {
                    var bits = groupPanel.GetFromUI();
                    RoleBase role = null;
                    foreach (var roleBase in roles)
                    {
                        if (roleBase.RoleGroup == groupPanel.mGroup.Name && roleBase.Plugin == mPlugin.Name)
                        {
                            role = roleBase;
                            roleBase.RoleBits = bits;
                            break;
                        }
                    }
                    if (role == null)
                        roles.Add(new RoleBase(mPlugin.Name, groupPanel.mGroup.Name, bits));
                });
            }
        }

        /// <summary>
        /// One checkbox per function, separated by literal spaces. Render wraps them in a span
        /// whose id is the control's ClientID.
        /// </summary>
        private sealed class FunctionGroupPanel : Control
        {
            public readonly FunctionGroup mGroup;

            public FunctionGroupPanel(FunctionGroup group)
            {
                mGroup = group;
                for (int i = 0; i < mGroup.Functions.Count; i++)
                {
                    Controls.Add(new FunctionCheckBox(mGroup.Functions[i]));
                    this.EAddLiteral("  ");
                }
            }

            protected override void Render(HtmlTextWriter writer)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                base.Render(writer);
                writer.RenderEndTag();
            }

            public void Clear()
            {
                Util.ForeachChild<FunctionCheckBox>(this, chk => chk.Checked = false);
            }

            public void ApplyToUI(RoleBase role)
            {
                Util.ForeachChild<FunctionCheckBox>(this, chk => chk.ApplyToUI(role.RoleBits));
            }

            public long GetFromUI()
            {
                long roleBits = 0;
                // ORs together the masks of the checked boxes; checked masks 1 and 4 give 5, and
                // overlapping masks simply merge.
                Util.ForeachChild<FunctionCheckBox>(this, chk => roleBits |= chk.GetFromUI());
                return roleBits;
            }
        }

        private sealed class FunctionCheckBox : CheckBox
        {
            private readonly Function mFunc;

            public FunctionCheckBox(Function func)
            {
                Text = func.Name;
                mFunc = func;
            }

            public void ApplyToUI(long funcBits)
            {
                // The box is checked when any bit of this function's mask is present. A multi-bit
                // mask therefore counts as granted even if only part of it is set.
                Checked = ((funcBits & mFunc.BitMask) != 0);
            }

            public long GetFromUI()
            {
                if (Checked)
                    return mFunc.BitMask;
                return 0;
            }
        }

        public class RoleManageView : ClientPageView
        {
            private Func<IList<RoleBase>> mLoadRoleBasesFunc;
            private string mRoleSchema;

            /// <summary>
            /// Tabs are built once, in the constructor, in plugin dependency order. Groups come
            /// from each plugin's licensed security list, filtered by the role schema, and a plugin
            /// left with no groups gets no tab.
            /// </summary>
            private void InitRoleManageView()
            {
                TabPosition = WebControls2.TabPosition.Left;
                foreach (var plugin in PluginManager.Current.SortByDependency())
                {
                    var groups = plugin.GetExtraInfo().LicensedSecurity.GetPermissionGroups(plugin, mRoleSchema);
                    if(groups.Count == 0)
                        continue;
                    var tab = new WebControls2.ClientTab { Caption = plugin.DisplayName };
                    tab.EAddLiteral("<br>");
                    tab.Controls.Add(new PluginRolePanel(this, plugin, groups));
                    Tabs.Add(tab);
                }
            }

            public RoleManageView(string roleSchema, Func<IList<RoleBase>> loadRolesFunc)
            {
                mRoleSchema = roleSchema;
                mLoadRoleBasesFunc = loadRolesFunc;
                InitRoleManageView();
            }

            public IList<RoleBase> Roles
            {
                get
                {
                    // Falls back to the loader delegate when ViewState holds no list. The result
                    // is written back on every read, so later reads and postbacks reuse the same
                    // list instead of reloading it.
                    var roles = ((IList<RoleBase>)ViewState["Roles"]) ?? mLoadRoleBasesFunc();
                    Roles = roles;
                    return roles;
                }
                set { ViewState["Roles"] = value; }
            }

            public void GetFromUI()
            {
                // Pushes every plugin panel's checkbox state into Roles, loading the list first if
                // needed.
                Util.ForeachChild<PluginRolePanel>(this, 2, 
                    pnl => pnl.GetFromUI(Roles));
            }

            public void ApplyToUI()
            {
                // DataBind reaches each PluginRolePanel's override, which redraws its checkboxes
                // from Roles.
                DataBind();
            }
        }
    }

    /// <summary>
    /// Required as the direct base of any RoleManage subclass. The title noun becomes the data-form
    /// logic name of TDmo for users, or TGroup for groups.
    /// </summary>
    public abstract class MapToUserRoleManagePage<TDmo, TGroup> : RoleManage
    {
        protected override string LogicName
        {
            get { return IsGroup ? DFInfo.Get(typeof (TGroup)).LogicName : DFInfo.Get(typeof(TDmo)).LogicName; }
        }
    }

    /// <summary>
    /// Only the member matching IsGroup is set, Group or User; Name copies that object's name for
    /// the switcher.
    /// </summary>
    public class RoleTarget
    {
        public string Name { get; set; }
        public bool IsGroup { get; set; }
        public IUserGroup Group { get; set; }
        public WpfUser User { get; set; }
    }
}
