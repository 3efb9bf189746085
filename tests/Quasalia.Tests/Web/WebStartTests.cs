/*
 * Starts the MainSystem web folder in-process and checks both outcomes of its start. A licensed
 * site serves a plugin's help pages, and code run inside the application can change a parameter
 * that then shows up in config/Parameters.txt. A site whose settings break a start step instead
 * answers every page with a lock-down page giving the reason.
 */
using System;
using System.IO;
using FendaVan.WebPluginFramework;
using Forks.Utils.Configuration;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.Web {

    /// <summary>The MainSystem web folder (web/MainSystem, bin filled by test.sh) started through the test-support host.</summary>
    public class WebStartTests {

        /// <summary>
        /// Climbs four levels from the test assembly's folder to reach web/MainSystem, so the path
        /// depends on the build output layout.
        /// </summary>
        static readonly string Site = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(WebStartTests).Assembly.Location), "../../../../web/MainSystem"));

        [Fact]
        public void BehindTheLicenceAPageOfTheSystemPluginAnswersItsHtml() {
            using (var app = Tests.MainSystem.MainSystemHostTests.Start(true)) {
                var help = app.Get("Tools/ViewHelp.aspx?ID=Orders");
                Assert.Equal(200, help.Status);
                Assert.Contains("B2帮助Orders</title></head><frameset", help.Text);
                Assert.Contains("<frame src='ViewHelp.aspx?NoHelp=1'/>", help.Text);
                Assert.Equal("<html><body><h1>系统没有安装您请求的帮助</h1></body></html>", app.Get("Tools/ViewHelp.aspx?NoHelp=1").Text);
                // BehindLicence runs the delegate inside the started application, where Wpf and
                // ConfigurationCenter are the site's own instances.
                app.BehindLicence(ChangeTheMainSystemUrl);
                Assert.Contains(">http://127.0.0.1:8089/B3/<", File.ReadAllText(Path.Combine(app.Root, "config/Parameters.txt")));
            }
        }

        // In the application: the start loaded config/Parameters.txt, and saves a changed parameter back to it.
        static void ChangeTheMainSystemUrl() {
            // Throws with the loaded value when it is not the URL expected from Parameters.txt, so
            // the failure shows what was read.
            if (Wpf.MainSystemRootUrl != "http://127.0.0.1:8089/B2/") throw new InvalidOperationException(Wpf.MainSystemRootUrl);
            ConfigurationCenter.Default["System.MainSystemRootUrl"].Value = "http://127.0.0.1:8089/B3/";
            // The change is raised after the value is set. The file check that follows shows the
            // new URL was written to Parameters.txt.
            ConfigurationCenter.Default.RaiseChanged();
        }

        [Fact]
        public void AStartStepThatFailsLocksTheSiteDownWithItsReason() {
            using (var app = WebApp.Start(Site)) {
                // The platform starts at the first request: before it, the copy's settings lose the default kind of user.
                File.WriteAllText(Path.Combine(app.Root, "config/WpfSettings.xml"), "<WpfSettings ConnectionString='x'><RoleSchema Name='mobile'/></WpfSettings>");
                var page = app.Get("Tools/ViewHelp.aspx?NoHelp=1").Text;
                Assert.Contains("<h1>系统因为下述原因被关闭</h1>", page);
                Assert.Contains("系统初始化失败，FendaVan.WebPluginFramework.WpfException: WpfSettings.xml中没有定义用户类型'default'", page);
                Assert.Contains("Wpf+InitWpfSettings.Execute", page);
                // A second, different page returns identical text, so the lock applies to every
                // request, not only the first.
                Assert.Equal(page, app.Get("Tools/CalcFuncHelp.aspx").Text);
            }
        }
    }
}
