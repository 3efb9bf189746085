using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.Web {

    /// <summary>The groups and rights pages (job W5), each used as the user system uses it in the browser.</summary>
    public class GroupAndRolePagesTests : IClassFixture<PortalSite> {

        readonly PortalSite mSite;
        readonly WebApp mApp;

        public GroupAndRolePagesTests(PortalSite site) {
            mSite = site;
            mApp = site.App;
        }

        /// <summary>The rows that the query finds, each as its columns joined by '/', in order and joined by ';'.</summary>
        string Stored(string sql, object value) {
            return mSite.Scalar("select group_concat(r, ';') from (" + sql + ")", "@v", value) as string;
        }

        /// <summary>A page's field whose label (a check box's) has that text.</summary>
        static string Labelled(string html, string label) {
            return Regex.Match(html, @"name=""([^""]+)""[^>]*/><label for=""\w+"">" + label + "</label>").Groups[1].Value;
        }

        /// <summary>The new group is listed; an empty name is refused with GroupBL's message.</summary>
        [Fact]
        public void AGroupIsAddedAndAGroupWithoutANameRefused() {
            var form = new PageForm(mApp, "Tools/GroupManage.aspx");
            var name = form.TextFields.Single(f => !f.EndsWith("NewPageNo"));
            form.Fields[name] = " ";
            Assert.Equal(new[] { "用户组的名称不能为空" }, PageForm.Alerts(form.Click("新增").Text));
            foreach (var group in new[] { "称重组", "分割组" }) {
                form.Fields[name] = group;
                Assert.Equal(new[] { "用户组新增成功" }, PageForm.Alerts(form.Click("新增").Text));
                Assert.Contains(">" + group + "<", form.Html);
                Assert.Equal("default", Stored("select RoleSchema r from WPF_Group where Name = @v", group));
            }
        }

        /// <summary>Users chosen in UserManage are put into a group (its choice box, 添加); GroupEdit shows them.</summary>
        [Fact]
        public void UsersPutIntoAGroupAreShownByItsPage() {
            var groups = new PageForm(mApp, "Tools/GroupManage.aspx");
            groups.Fields[groups.TextFields.Single(f => !f.EndsWith("NewPageNo"))] = "装车组";
            groups.Click("新增");
            var id = long.Parse(Stored("select ID r from WPF_Group where Name = @v", "装车组"));
            var users = new PageForm(mApp, "Tools/UserManage.aspx");
            foreach (Match box in Regex.Matches(users.Html, @"<input name=""([^""]+)"" type=""checkbox"" onclick=""event.cancelBubble=true"" />"))
                users.Fields[box.Groups[1].Value] = "on";
            var choice = users.Fields.Keys.Single(k => k.EndsWith("$CodeInput"));
            users.Fields[choice] = id.ToString();
            users.Fields[choice.Replace("$CodeInput", "$ArgInput")] = "装车组";
            users.Click("添加");
            Assert.Equal("system;tester", Stored("select u.Name r from Wpf_GroupUser g join WPF_User u on u.ID = g.User_ID where g.Group_ID = @v order by u.Name", id));
            var page = mApp.Get("Tools/GroupEdit.aspx?ID=" + id).Text;
            Assert.Contains("<b>装车组</b>用户组共有用户2名", page);
            Assert.Matches(">system<.*>tester<", page.Replace("\n", ""));
        }

        /// <summary>
        /// A user's rights are ticked and saved; saved as a template, cleared, and the template used again; using a template
        /// before there is one is refused.
        /// </summary>
        [Fact]
        public void AUsersRightsAreSavedAndATemplateOfThemUsed() {
            var tester = mSite.UserID("tester");
            var form = new PageForm(mApp, "Tools/RoleManage.aspx?ID=" + tester);
            Assert.Equal(new[] { "请先选择模板" }, PageForm.Alerts(form.Click("使用模板").Text));
            foreach (var right in new[] { "用户管理", "后台任务" }) form.Fields[Labelled(form.Html, right)] = "on";
            Assert.Equal(new[] { "保存成功" }, PageForm.Alerts(form.Click("保存").Text));
            const string rights = "select Plugin || '/' || RoleGroup || '/' || RoleBits r from WPF_UserRoles where UserID = @v order by Plugin";
            Assert.Equal("System/系统维护/5", Stored(rights, tester));

            form.PostBack(Regex.Match(form.Html, @"__doPostBack\('([^']+)',result\)").Groups[1].Value, "管理员");
            Assert.Equal("System/系统维护/5", Stored("select Plugin || '/' || RoleGroup || '/' || RoleBits r from WPF_RoleThemeRoles t join WPF_RoleTheme n on n.ID = t.ThemeID where n.Name = @v", "管理员"));
            foreach (var right in new[] { "用户管理", "后台任务" }) form.Fields.Remove(Labelled(form.Html, right));
            form.Click("保存");
            Assert.Null(Stored(rights, tester));

            Assert.Contains(">管理员</option>", form.Html);
            form.Click("使用模板");
            form.Click("保存");
            Assert.Equal("System/系统维护/5", Stored(rights, tester));
        }
    }
}
