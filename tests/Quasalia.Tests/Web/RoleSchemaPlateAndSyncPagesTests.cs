using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DomainObjects2;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.Web {

    /// <summary>
    /// MainSystem's site (as <see cref="PortalSite"/>) and the B3 site web/B3System, its subsystem, each served on 127.0.0.1
    /// and set to reach the other there (systems.xml, System.MainSystemRootUrl). The B3 site has two users of the kind
    /// employee, as 005's DomainUserBL.CreateDomainUser makes its employees' logins, that MainSystem lacks.
    /// </summary>
    public sealed class PortalAndB3Site : IDisposable {

        public readonly PortalSite Portal;
        public readonly WebApp B3;

        public PortalAndB3Site() : this(WebApp.FreePort()) {
        }

        /// <summary>MainSystem served on that port (serve-main.csx).</summary>
        public static PortalAndB3Site On(int port) {
            return new PortalAndB3Site(port);
        }

        PortalAndB3Site(int port) {
            var b3 = "http://127.0.0.1:" + WebApp.FreePort() + "/B2/O/B3System/";
            Portal = new PortalSite(root => Repoint(root + "config/systems.xml", "http://127.0.0.1:8089/B2/O/B3System/", b3));
            Portal.App.Serve(port);
            var folder = Path.GetDirectoryName(typeof(PortalAndB3Site).Assembly.Location);
            while (!File.Exists(Path.Combine(folder, "Quasalia.slnx"))) folder = Path.GetDirectoryName(folder);
            B3 = WebApp.Start(Path.Combine(folder, "web", "B3System"), "/B2/O/B3System", typeof(PortalAndB3Site).Assembly);
            Repoint(B3.Root + "config/Parameters.txt", "http://127.0.0.1:8089/B2/", "http://127.0.0.1:" + port + "/B2/");
            B3.Get("Tools/ViewHelp.aspx?NoHelp=1");
            using (var session = Dmo.NewSession(Path.Combine(B3.Root, "App_Data", "B3System.db"))) {
                foreach (var name in new[] { "zhangsan", "lisi" })
                    session.ExecuteSqlNonQuery("INSERT INTO WPF_User (Name, Password, RoleSchema) values(@Name, @Password, 'employee')", "@Name;@Password", name, new byte[16]);
                session.Commit();
            }
            B3.Serve(new Uri(b3).Port);
        }

        static void Repoint(string file, string from, string to) {
            File.WriteAllText(file, File.ReadAllText(file).Replace(from, to));
        }

        public void Dispose() {
            B3.Dispose();
            Portal.Dispose();
        }
    }

    /// <summary>
    /// The pages that change a user's kind and plate and that create the users a subsystem has and MainSystem lacks (job
    /// W5), used as the user system uses them in the browser.
    /// </summary>
    public class RoleSchemaPlateAndSyncPagesTests : IClassFixture<PortalAndB3Site> {

        readonly PortalSite mSite;
        readonly WebApp mApp;

        public RoleSchemaPlateAndSyncPagesTests(PortalAndB3Site sites) {
            mSite = sites.Portal;
            mApp = mSite.App;
        }

        object Stored(string sql, object name) {
            return mSite.Scalar(sql, "@Name", name);
        }

        /// <summary>The messages of the page that a done change redirects to, as the browser follows it.</summary>
        IList<string> Redirected(HostResponse response) {
            Assert.Equal(302, response.Status);
            return PageForm.Alerts(mApp.Get(response.Headers["Location"]).Text);
        }

        [Fact]
        public void AUsersKindIsChangedButNotSystems() {
            var form = new PageForm(mApp, "Tools/RoleSchemaChange.aspx");
            AdminPagesTests.Choose(form, "Wpf_Users", mSite.UserID("system").ToString(), "system");
            Assert.Equal(new[] { "'改变用户类型'失败，原因：\nsystem帐号不允许改变类型" }, PageForm.Alerts(form.Click("确定").Text));
            AdminPagesTests.Choose(form, "Wpf_Users", mSite.UserID("tester").ToString(), "tester");
            form.Fields[Regex.Match(form.Html, @"<select name=""([^""]+)""").Groups[1].Value] = "employee";
            Assert.Equal(new[] { "设定用户身份成功" }, Redirected(form.Click("确定")));
            Assert.Equal("employee", Stored("select RoleSchema from WPF_User where Name = @Name", "tester"));
        }

        /// <summary>Two plates beside the install's plate 0 (in the application; also serve-main.csx).</summary>
        public static void AddPlates() {
            using (var session = Dmo.NewSession()) {
                session.Insert(new Plate { ID = 1, Name = "北区" });
                session.Insert(new Plate { ID = 2, Name = "南区" });
                session.Commit();
            }
        }

        [Fact]
        public void AUsersPlateIsChosenFromThePlates() {
            mApp.BehindLicence((Action)AddPlates);
            var form = new PageForm(mApp, "Tools/PlateChange.aspx");
            var plates = Regex.Match(form.Html, @"dataSourceUrl=""([^""]+)""[^>]* id=""(\w+)"" dataKind=""Wpf_Plates""");
            Assert.Equal(new[] { "北区", "南区", "总部" }, Regex.Matches(mApp.Get(WebUtility.HtmlDecode(plates.Groups[1].Value)).Text, @"value=""([^""]+)""")
                .Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(n => n, StringComparer.Ordinal));
            AdminPagesTests.Choose(form, "Wpf_Users", mSite.UserID("tester").ToString(), "tester");
            var plate = plates.Groups[2].Value.Replace('_', '$') + "$CodeInput";
            Assert.Equal("0", form.Fields[plate]);
            form.Fields[plate] = "";
            Assert.Equal(new[] { "没有选择任何板块" }, PageForm.Alerts(form.Click("确定").Text));
            form.Fields[plate] = "2";
            Assert.Equal(new[] { "设定用户板块成功" }, Redirected(form.Click("确定")));
            Assert.Equal(2L, Stored("select Plate_ID from WPF_User where Name = @Name", "tester"));
        }

        /// <summary>同步用户: the users that the B3 site has and MainSystem lacks are listed and created; once more, they are refused.</summary>
        [Fact]
        public void TheUsersASubsystemHasAndMainSystemLacksAreCreated() {
            var form = new PageForm(mApp, "Tools/CreateLackUsers.aspx");
            AdminPagesTests.Choose(form, "Wpf_Systems", "B3System", "B3系统");
            var found = form.Click("查询").Text;
            Assert.Contains(">zhangsan<", found);
            Assert.Contains(">lisi<", found);
            Assert.DoesNotContain(">tester<", found);
            Assert.Equal(new[] { "成功创建了下列用户：zhangsan, lisi" }, PageForm.Alerts(form.Click("创建").Text));
            Assert.EndsWith("UNIQUE constraint failed: WPF_User.Name", PageForm.Alerts(form.Click("创建").Text).Single());
            Assert.Equal("employee", Stored("select RoleSchema from WPF_User where Name = @Name", "lisi"));
        }
    }
}
