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

    /// <summary>The pages that change a user's kind and plate (job W5), used as the user system uses them in the browser.</summary>
    public class RoleSchemaAndPlatePagesTests : IClassFixture<PortalSite> {

        readonly PortalSite mSite;
        readonly WebApp mApp;

        public RoleSchemaAndPlatePagesTests(PortalSite site) {
            mSite = site;
            mApp = site.App;
        }

        object Stored(string sql, object name) {
            using (var session = Dmo.NewSession(Path.Combine(mApp.Root, "App_Data", "MainSystem.db")))
                return session.ExecuteSqlScalar(sql, "@Name", name);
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
    }
}
