/*
 * Drives the MainSystem user pages through PageForm against one shared PortalSite fixture, filling
 * fields as a browser would. Each test checks both the alerts or redirects the pages return and
 * the rows they leave in the database. All tests in the class share that site and database, so the
 * record counts they assert rely on the names each one picks.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.Web {

    /// <summary>The users pages (job W5), each used as the user system uses it in the browser.</summary>
    public class UserPagesTests : IClassFixture<PortalSite> {

        readonly PortalSite mSite;
        readonly WebApp mApp;

        public UserPagesTests(PortalSite site) {
            mSite = site;
            mApp = site.App;
        }

        object Stored(string sql, object id) {
            return mSite.Scalar(sql, "@id", id);
        }

        /// <summary>
        /// Finds the generated name of the page's first password input in its HTML, because the
        /// server control names are not fixed by the test.
        /// </summary>
        static string PasswordField(PageForm form) {
            return Regex.Match(form.Html, @"<input type=""password"" name=""([^""]+)""").Groups[1].Value;
        }

        /// <summary>
        /// 新建用户 adds users (a name taken is refused by the database); found by name, one is given a remark and stopped, and
        /// is listed then only with the stopped ones; 添加 without a group is refused.
        /// </summary>
        [Fact]
        public void UsersAreAddedFoundGivenARemarkAndStopped() {
            // Each call loads a fresh NewUser page, so the fields start empty, and the first text
            // field is taken as the name. A saved user answers with a 302 redirect. A duplicate
            // name comes back as the page with the database's UNIQUE error in an alert.
            Func<string, HostResponse> add = name => {
                var page = new PageForm(mApp, "Tools/NewUser.aspx");
                page.Fields[page.TextFields[0]] = name;
                page.Fields[PasswordField(page)] = "pw";
                return page.Click("确定");
            };
            Assert.Equal(302, add("张三").Status);
            Assert.Equal(302, add("李四").Status);
            Assert.Contains("UNIQUE constraint failed: WPF_User.Name", PageForm.Alerts(add("张三").Text).Single());

            var form = new PageForm(mApp, "Tools/UserManage.aspx");
            // Clicking 添加 with no group chosen only yields the alert, so the same form can still
            // be used for the search.
            Assert.Equal(new[] { "没有选择用户组" }, PageForm.Alerts(form.Click("添加").Text));
            form.Fields[form.TextFields[0]] = "李";
            Assert.Contains("共1条记录", form.Click("查询").Text);
            // Ticks the row checkbox found by its onclick that stops the row click. With the
            // filter 李, that row is 李四, the one match.
            form.Fields[Regex.Match(form.Html, @"<input name=""([^""]+)"" type=""checkbox"" onclick=""event.cancelBubble=true""").Groups[1].Value] = "on";
            // The last text field is the remark input.
            form.Fields[form.TextFields.Last()] = "过磅员";
            Assert.Equal(new[] { "对下列用户设置了备注:\n李四" }, PageForm.Alerts(form.Click("设置备注").Text));
            Assert.Equal("过磅员", Stored("select Remark from WPF_User where Name = @id", "李四"));
            // 停用 is a postback link rather than a button, so its target is taken from the HTML.
            // Afterwards the current search lists no rows, because the stopped 李四 no longer
            // appears among the active users.
            Assert.Contains("共0条记录", form.PostBack(AdminPagesTests.PostBackOf(form.Html, "停用")).Text);
            Assert.True(Convert.ToBoolean(Stored("select Stopped from WPF_User where Name = @id", "李四")));
        }

        [Fact]
        public void OnesOwnPageSizeIsSavedAndOneInWordsRefused() {
            var form = new PageForm(mApp, "Tools/PersonalSettings.aspx");
            // The page has exactly one text field, the page size, and Single fails if that ever
            // changes.
            var size = form.TextFields.Single();
            form.Fields[size] = "五十";
            // A size written in words fails number parsing, and that exception's message reaches
            // the user as the alert.
            Assert.Equal(new[] { "Input string was not in a correct format." }, PageForm.Alerts(form.Click("保存").Text));
            form.Fields[size] = "50";
            Assert.Equal(new[] { "保存成功" }, PageForm.Alerts(form.Click("保存").Text));
            // The size is stored in GlobalProfile under the logged-in system user, and a freshly
            // loaded page shows it again.
            Assert.Equal(50L, Convert.ToInt64(Stored("select PageSize from GlobalProfile where UserID = @id", mSite.UserID("system"))));
            Assert.Equal("50", new PageForm(mApp, "Tools/PersonalSettings.aspx").Fields[size]);
        }

        /// <summary>The log's inputs in the page's order: from, to, entity, its ID, user, operation, address.</summary>
        [Fact]
        public void APasswordSetByTheAdministratorIsLoggedAndFoundByTheLogsFields() {
            var tester = mSite.UserID("tester");
            // The page takes the user to change through the ID query parameter.
            var form = new PageForm(mApp, "Tools/AdminChangePwd.aspx?ID=" + tester);
            form.Fields[PasswordField(form)] = "secret2";
            Assert.Contains("/B2/Tools/UserManage.aspx?msgid=", form.Click("确定").Headers["Location"]);
            // The stored password is the MD5 hash of the UTF-16LE bytes of the new text, compared
            // as a raw byte array.
            using (var md5 = MD5.Create())
                Assert.Equal(md5.ComputeHash(Encoding.Unicode.GetBytes("secret2")), Stored("select Password from WPF_User where ID = @id", tester));

            var log = new PageForm(mApp, "Tools/OperationLogViewer.aspx");
            var inputs = log.TextFields;
            log.Fields[inputs[0]] = "昨天";
            Assert.Equal(new[] { "输入的日期格式不正确" }, PageForm.Alerts(log.Click("查询").Text));
            // Only the from-date is set, to today, and the to-date stays empty. The other inputs
            // narrow the log to entity 用户, tester's ID, user text sys and operation 设置密码, so
            // exactly the entry just written is found.
            log.Fields[inputs[0]] = DateTime.Today.ToString("yyyy-M-d");
            log.Fields[inputs[2]] = "用户";
            log.Fields[inputs[3]] = tester.ToString();
            log.Fields[inputs[4]] = "sys";
            log.Fields[inputs[5]] = "设置密码";
            var rows = log.Click("查询").Text;
            Assert.Contains("共1条记录", rows);
            Assert.Contains(">用户帐号<", rows);
            // Changing only the operation to 停用 finds nothing, which shows that the operation
            // input filters.
            log.Fields[inputs[5]] = "停用";
            Assert.Contains("共0条记录", log.Click("查询").Text);
        }
    }
}
