/*
 * Starts the MainSystem site once per test class, logs in as system, and gives the tests a way to
 * read the site's database. PortalSite is the shared fixture: xUnit builds it through the
 * parameterless constructor, hands the same instance to every PortalTests test, and disposes it
 * after the last one, so whatever one test writes (a warning, a favourite, grid settings) stays
 * there for the next. The tests request pages as a browser would, follow the links and posts those
 * pages contain, and check the answers both in the returned markup and in the stored rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.Schema;
using FendaVan.WebControls2;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.Web {

    /// <summary>MainSystem's site behind the licence, logged in as the install's user system (empty password), as a browser uses it.</summary>
    public sealed class PortalSite : IDisposable {

        /// <summary>
        /// The hosted application; requests go through it and it is disposed with the fixture.
        /// </summary>
        public readonly WebApp App;

        /// <summary>
        /// The constructor that xUnit's class fixture uses; it applies no change to the site's
        /// folder before start.
        /// </summary>
        public PortalSite() : this(null) {
        }

        /// <summary>The site with <paramref name="configure"/> applied to its folder before its start.</summary>
        internal PortalSite(Action<string> configure) {
            // The configure action runs on the site's folder before the host starts, so any file
            // it changes is in place at startup.
            App = Tests.MainSystem.MainSystemHostTests.Start(true, configure: configure);
            // The login happens once, here; the tests' later page requests rely on it.
            LogIn();
        }

        public void LogIn() {
            // Only a 302 redirect counts as a successful login; any other status fails this
            // assertion, the fixture is not built, and every test of the class fails.
            Assert.Equal(302, App.Post("Mobile/Login.aspx", new Dictionary<string, string> { { "Name", "system" }, { "Password", "" } }).Status);
        }

        /// <summary>The ID of a user of the site's database.</summary>
        public long UserID(string name) {
            // Scalar returns an object whose numeric type is set by the database, so it is
            // converted rather than cast to long.
            return Convert.ToInt64(Scalar("select ID from WPF_User where Name = @Name", "@Name", name));
        }

        /// <summary>What the query, with its one parameter, finds first in the site's database.</summary>
        public object Scalar(string sql, string parameter, object value) {
            // Each call opens a new session on App_Data/MainSystem.db under the site's root and
            // disposes it afterwards; the parameter's name must match the one written in the sql,
            // e.g. "@Name".
            using (var session = Forks.EnterpriseServices.DomainObjects2.Dmo.NewSession(System.IO.Path.Combine(App.Root, "App_Data", "MainSystem.db")))
                return session.ExecuteSqlScalar(sql, parameter, value);
        }

        public void Dispose() {
            App.Dispose();
        }
    }

    public class PortalTests : IClassFixture<PortalSite> {

        readonly PortalSite mSite;
        readonly WebApp mApp;

        public PortalTests(PortalSite site) {
            mSite = site;
            mApp = site.App;
        }

        [Fact]
        public void APageComesWithItsScriptsAndStylesServedByTSWebResource() {
            var center = mApp.Get("Center.aspx");
            Assert.Equal("text/html; charset=utf-8", center.Headers["Content-Type"]);
            Assert.Contains("服务热线", center.Text);
            // Collects every src or href that points at /B2/TSWebResource.aspx and turns &amp;
            // back into & so the query string is requested as the browser sends it.
            var links = Regex.Matches(center.Text, "(?:src|href)=[\"'](/B2/TSWebResource\\.aspx[^\"']+)").Cast<Match>().Select(m => m.Groups[1].Value.Replace("&amp;", "&")).ToList();
            Assert.Contains(links, l => l.EndsWith("scripts.jquery.js"));
            foreach (var link in links) {
                var resource = mApp.Get(link);
                Assert.Equal(200, resource.Status);
                Assert.True(resource.Body.Length > 0, link);
            }
            // Single throws unless exactly one resource link ends in scripts.hal_mozilla.js.
            var hal = mApp.Get(links.Single(l => l.EndsWith("scripts.hal_mozilla.js")));
            Assert.StartsWith("text/javascript", hal.Headers["Content-Type"]);
            Assert.Contains("attachEvent", hal.Text);

            // A schema, by the URL that TSWebResource gives it in the application.
            var schemaUrl = (string)mApp.BehindLicence(new Func<string, string>(ResourceUrl), "FendaVan.WebControls2.DataGrids.DFGridSettings.xsd");
            var schema = mApp.Get(schemaUrl);
            Assert.Equal(200, schema.Status);
            // The schema must declare exactly one top-level element, and it must be named
            // DFGridSettings.
            Assert.Equal("DFGridSettings", XmlSchema.Read(new System.IO.MemoryStream(schema.Body), null).Items.OfType<XmlSchemaElement>().Single().Name);
        }

        static string ResourceUrl(string name) {
            return TSWebResource.GetUrl(name, typeof(TSWebResource).Assembly);
        }

        [Fact]
        public void ThePortalsMenuTreeOpensThePagesAndAddsAFavourite() {
            var center = mApp.Get("Center.aspx").Text;
            Assert.Contains("TopXmlSrc=\"/B2/DeepTreeMenuSrc.aspx\"", center);
            Assert.Contains("new firefox_deeptree(", center);

            // The tree as the browser reads it: a level per request, a folder's children from its NodeXmlSrc.
            Func<string, IEnumerable<XElement>> level = url => XElement.Parse(mApp.Get(url).Text.TrimStart('\uFEFF')).Elements("TreeNode");
            var top = level("DeepTreeMenuSrc.aspx").ToList();
            Assert.Equal(new[] { "系统管理", "个人设置", "帮助中心" }, top.Select(n => (string)n.Attribute("Title")));
            var pages = new Dictionary<string, XElement>();
            // Walks the tree breadth-first: a node with NodeXmlSrc is a folder whose children are
            // fetched with another request, and any other node is a page, keyed by its Title;
            // pages.Add throws if two pages share a title.
            var folders = new Queue<XElement>(top);
            while (folders.Count > 0) {
                var node = folders.Dequeue();
                if (node.Attribute("NodeXmlSrc") == null) pages.Add((string)node.Attribute("Title"), node);
                else foreach (var child in level((string)node.Attribute("NodeXmlSrc"))) folders.Enqueue(child);
            }
            Assert.Equal("/B2/Tools/SystemParameterEditor.aspx?p=System", (string)pages["系统"].Attribute("Href"));
            var menus = pages["系统菜单一览"];
            Assert.Equal("/B2/Tools/MenuIconList.aspx", (string)menus.Attribute("Href"));
            var page = mApp.Get((string)menus.Attribute("Href")).Text;
            Assert.Contains("<h1>系统菜单一览</h1>", page);
            Assert.Contains("System.UserManage</span>", page);
            Assert.Contains(">系统菜单一览</a>", mApp.Get("Mobile/Default.aspx").Text);

            // The star beside a page: its place in the tree is kept with the favourite.
            var url = "http://127.0.0.1" + (string)menus.Attribute("Href");
            // The favourite is added with the page's absolute URL, but the lookup below finds it
            // by the site path alone, with its folders joined by commas ahead of its title.
            Assert.Equal(200, mApp.Get("AddFavoriteMenu.aspx?id=" + (string)menus.Attribute("HyperID") + "&title=" + Uri.EscapeDataString("系统菜单一览") + "&url=" + Uri.EscapeDataString(url)).Status);
            using (var session = Forks.EnterpriseServices.DomainObjects2.Dmo.NewSession(System.IO.Path.Combine(mApp.Root, "App_Data", "MainSystem.db")))
                Assert.Equal("系统管理,开发,系统菜单一览", session.ExecuteSqlScalar("select Path from MainSystem_FavoriteMenu where Url = @Url", "@Url", "/B2/Tools/MenuIconList.aspx"));
        }

        [Fact]
        public void TheWarningsPageShowsTheUsersWarningsBoldUntilRead() {
            // The warning goes, from inside the application, to the system user's ID, which is the
            // user the fixture is logged in as.
            mApp.BehindLicence(new Action<long, string, string>(SendWarning), mSite.UserID("system"), "库存", "冻品库存低于下限");
            var page = mApp.Get("DisplayWarning.aspx").Text;
            Assert.Contains("<b>1. 库存</b>", page);
            Assert.Contains("冻品库存低于下限", page);
            // The second view still lists the warning but no longer in bold, so the first view
            // marked it as read.
            Assert.Contains("1. 库存", page = mApp.Get("DisplayWarning.aspx").Text);
            Assert.DoesNotContain("<b>1. 库存</b>", page);
        }

        /// <summary>A warning to a user, as the warning engine sends it (in the application; also serve-main.csx).</summary>
        public static void SendWarning(long userID, string category, string content) {
            FendaVan.WebPluginFramework.Messages.Message.SendMessage(userID, FendaVan.WebPluginFramework.Messages.Message.Warning(category, content));
        }

        [Fact]
        public void AGridsColumnSettingsPostAsMarkupAndHideAColumn() {
            // What the column settings dialog gives back, posted by the grid's 列设置 link (DFGridSettingService).
            var page = mApp.Get("Tools/HippoTileList.aspx").Text;
            // Before the post, the third column (index 2) is not hidden.
            Assert.DoesNotContain(".columns[2].setHardHidden()", page);
            // 图标 is the third column set in this array and the only one with InVisible="True", so
            // it is the one expected to render as columns[2].setHardHidden().
            var setting = "<Array xmlns:p=\"clr-namespace:FendaVan.WebControls2.DataGrids;assembly=FendaVan.WebControls2\" Type=\"p:DFGridColumnSet\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml\">"
                + "<p:DFGridColumnSet Name=\"编码\" InVisible=\"False\" Width=\"\" Alias=\"\" /><p:DFGridColumnSet Name=\"名称\" InVisible=\"False\" Width=\"\" Alias=\"\" />"
                + "<p:DFGridColumnSet Name=\"图标\" InVisible=\"True\" Width=\"\" Alias=\"\" /></Array>";
            var posted = mApp.Post("Tools/HippoTileList.aspx", new Dictionary<string, string> {
                { "__EVENTTARGET", Regex.Match(page, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\"> 列设置 </a>").Groups[1].Value },
                { "__EVENTARGUMENT", "" }, { "__VIEWSTATE", "" },
                { "_PageID", Regex.Match(page, "name=\"_PageID\" id=\"_PageID\" value=\"(\\d+)\"").Groups[1].Value },
                { "DFGridSetting", setting } });
            Assert.Equal(200, posted.Status);
            Assert.Contains(".columns[2].setHardHidden()", posted.Text);
            // A fresh GET still hides the column, so the setting was kept and not only used for
            // the posted answer.
            Assert.Contains(".columns[2].setHardHidden()", mApp.Get("Tools/HippoTileList.aspx").Text);
        }

        [Fact]
        public void TabsWithThePagerOnTheLeftRenderTheirPanelsTheFirstShown() {
            // RoleManage's ClientPageView: a panel per plugin of the user's rights.
            var page = mApp.Get("Tools/RoleManage.aspx?ID=" + mSite.UserID("system")).Text;
            var panels = Regex.Matches(page, "<div class=\"(ClientPageView_Tab\\w*)\" id=\"([^\"]+)\"").Cast<Match>().ToList();
            // Exactly two panels are expected: the first shown, the second carrying the
            // display-none class.
            Assert.Equal(new[] { "ClientPageView_Tab", "ClientPageView_Tab_DisplyNone" }, panels.Select(m => m.Groups[1].Value));
            Assert.Contains("ClientPageView_ClientTabs[1]=document.getElementById(\"" + panels[1].Groups[2].Value + "\")", page);
            Assert.Contains("用户管理", page);
        }

        [Fact]
        public void AnUnknownPageIsNotFound() {
            // The page is requested twice, and both requests must answer 404, so a first miss does
            // not change how the next request is answered.
            Assert.Equal(404, mApp.Get("Tools/NoSuchPage.aspx").Status);
            Assert.Equal(404, mApp.Get("Tools/NoSuchPage.aspx").Status);
        }
    }
}
