using System.IO;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.Web {

    /// <summary>The MainSystem web folder (web/MainSystem, bin filled by test.sh) started through the test-support host.</summary>
    public class WebStartTests {

        static readonly string MainSystem = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(WebStartTests).Assembly.Location), "../../../../web/MainSystem"));

        [Fact]
        public void TheStartInstallsTheDatabaseAndServesAPageOfTheSystemPlugin() {
            using (var app = WebApp.Start(MainSystem)) {
                var help = app.Get("Tools/ViewHelp.aspx?ID=Orders");
                Assert.Equal(200, help.Status);
                Assert.Contains("B2帮助Orders</title></head><frameset", help.Text);
                Assert.Contains("<frame src='ViewHelp.aspx?NoHelp=1'/>", help.Text);
                Assert.Equal("<html><body><h1>系统没有安装您请求的帮助</h1></body></html>", app.Get("Tools/ViewHelp.aspx?NoHelp=1").Text);
                Assert.True(File.Exists(Path.Combine(app.Root, "App_Data/MainSystem.db")));
            }
        }

        [Fact]
        public void AStartStepThatFailsLocksTheSiteDownWithItsReason() {
            using (var app = WebApp.Start(MainSystem)) {
                // The platform starts at the first request: before it, the copy's settings lose the default kind of user.
                File.WriteAllText(Path.Combine(app.Root, "config/WpfSettings.xml"), "<WpfSettings ConnectionString='x'><RoleSchema Name='mobile'/></WpfSettings>");
                var page = app.Get("Tools/ViewHelp.aspx?NoHelp=1").Text;
                Assert.Contains("<h1>系统因为下述原因被关闭</h1>", page);
                Assert.Contains("系统初始化失败，FendaVan.WebPluginFramework.WpfException: WpfSettings.xml中没有定义用户类型'default'", page);
                Assert.Contains("Wpf+InitWpfSettings.Execute", page);
                Assert.Equal(page, app.Get("Tools/CalcFuncHelp.aspx").Text);
            }
        }
    }
}
