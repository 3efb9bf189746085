using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.Web {

    /// <summary>The system administration pages (job W6), each used as the user system uses it in the browser.</summary>
    public class AdminPagesTests : IClassFixture<PortalSite> {

        readonly PortalSite mSite;
        readonly WebApp mApp;

        public AdminPagesTests(PortalSite site) {
            mSite = site;
            mApp = site.App;
        }

        string ConfigFile(string name) {
            return Path.Combine(mApp.Root, "config", name);
        }

        [Fact]
        public void ASystemParameterIsSavedToTheParametersFileAndShownAgain() {
            var form = new PageForm(mApp, "Tools/SystemParameterEditor.aspx?p=System");
            Assert.Contains("系统参数设置", form.Html);
            form.Fields[form.TextFields.Single()] = " http://127.0.0.1:8089/B7/ ";
            Assert.Equal(new[] { "保存成功" }, PageForm.Alerts(form.Click("保存").Text));
            Assert.Contains(">http://127.0.0.1:8089/B7/<", File.ReadAllText(ConfigFile("Parameters.txt")));
            Assert.Contains("value=\"http://127.0.0.1:8089/B7/\"", mApp.Get("Tools/SystemParameterEditor.aspx?p=System").Text);
        }

        [Fact]
        public void TheSqlListShowsTheSlowestStatementsAndLogsThemToAFileInTheSite() {
            var list = mApp.Get("Tools/SqlList.aspx?log=1").Text;
            Assert.Contains("最高并发：", list);
            var slowest = Regex.Matches(list.Substring(list.IndexOf("最慢的查询", StringComparison.Ordinal)), @"<li>.+?&nbsp;([\d,]*) ms</li>", RegexOptions.Singleline).Cast<Match>()
                .Select(m => m.Groups[1].Value.Length == 0 ? 0 : int.Parse(m.Groups[1].Value.Replace(",", ""))).ToList();
            Assert.Equal(20, slowest.Count);
            Assert.Equal(slowest.OrderByDescending(ms => ms), slowest);
            mApp.Get("Tools/VersionInfo.aspx");
            mApp.Get("Tools/SqlList.aspx?log=0");
            Assert.Contains("SELECT ('SQLite ' || sqlite_version())", File.ReadAllText(Path.Combine(mApp.Root, "sql.log")));
            Assert.Contains("日志路径必须位于应用程序目录内", mApp.Get("Tools/SqlList.aspx?log=1&path=../sql.log").Text);
        }

        [Fact]
        public void VersionInfoListsThePluginsAndTheDatabasesHealth() {
            var page = mApp.Get("Tools/VersionInfo.aspx").Text;
            foreach (var plugin in new[] { "B3业务框架", "主系统", "系统" }) Assert.Contains(">" + plugin + "<", page);
            Assert.Contains("SQLite 3.", page);
            Assert.Contains("健康状况: <span class=score-green></span>", page);
            Assert.Contains("硬盘: <span class=score-green>", page);
        }

        /// <summary>Opened from the portal (which reads the menus), the menu's XAML is saved when it is well formed, and deleted again.</summary>
        [Fact]
        public void TheDebugMenuIsSavedAsWellFormedXamlAndRestored() {
            mApp.Get("Center.aspx");
            var form = new PageForm(mApp, "DebugMenuSetting.aspx");
            var xaml = form.Fields[form.TextFields.Single()];
            form.Fields[form.TextFields.Single()] = "<DesignMenu";
            Assert.StartsWith("Unexpected end of file", PageForm.Alerts(form.Click("保存").Text).Single());
            Assert.False(File.Exists(ConfigFile("DebugMenu.xml")));
            form.Fields[form.TextFields.Single()] = xaml;
            Assert.Equal(new[] { "保存成功,请重新启动刷新菜单" }, PageForm.Alerts(form.Click("保存").Text));
            Assert.Equal(xaml.Trim(), File.ReadAllText(ConfigFile("DebugMenu.xml")).Trim());
            Assert.Equal(new[] { "恢复成功,请重新启动刷新菜单" }, PageForm.Alerts(form.Click("恢复缺省").Text));
            Assert.Equal(new[] { "菜单已是初始状态" }, PageForm.Alerts(form.Click("恢复缺省").Text));
        }

        [Fact]
        public void AHelpPageIsShownUnderItsTopBar() {
            Directory.CreateDirectory(Path.Combine(mApp.Root, "Help"));
            File.WriteAllText(Path.Combine(mApp.Root, "Help", "Weigh.html"), "<html><body>过磅说明</body></html>");
            Assert.Contains("<frame src='../Help/Weigh.html'/>", mApp.Get("Tools/ViewHelp.aspx?ID=Weigh").Text);
            Assert.Contains("过磅说明", mApp.Get("Help/Weigh.html").Text);
            Assert.Contains("<frame src='ViewHelp.aspx?NoHelp=1'/>", mApp.Get("Tools/ViewHelp.aspx?ID=Cut").Text);
        }

        /// <summary>The page asks first; confirmed, it answers and the application starts again (its start logged anew in config/wpf.log).</summary>
        [Fact]
        public void RestartAsksThenStartsTheApplicationAgain() {
            Assert.Contains("location.href='/B2/Tools/Restart.aspx?Confirm=OK'", mApp.Get("Tools/Restart.aspx").Text);
            Func<int> starts = () => File.ReadAllLines(ConfigFile("wpf.log")).Count(l => l.Contains("WpfInitializer: Begin init..."));
            var before = starts();
            Assert.Contains("请求已提交,MainSystem系统将重新启动", mApp.Get("Tools/Restart.aspx?Confirm=OK").Text);
            Thread.Sleep(3000);
            Assert.Contains("系统没有安装您请求的帮助", mApp.Get("Tools/ViewHelp.aspx?NoHelp=1").Text);
            Assert.Equal(before + 1, starts());
            mSite.LogIn();
        }
    }
}
