/*
 * Checks how WpfPageUrl.ToGlobal maps each URL form to a path under the application path "/B2",
 * with "MainSystem" as the current subsystem. "~/" and the current system's own "~Name/" map to
 * the application root, another system goes under "/O/<Name>/", a rooted path is prefixed, and an
 * absolute URL is left as it is.
 */
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using Xunit;

namespace Quasalia.Tests.Platform {

    public class WebLayerTests {

        [Fact]
        public void PageUrlsResolveAcrossSystems() {
            AspUtil.InitApplicationPath("/B2");
            Wpf.SubSystem = "MainSystem";
            try {
                Assert.Equal("/B2/Tools/UserManage.aspx", WpfPageUrl.ToGlobal("~/Tools/UserManage.aspx"));
                Assert.Equal("/B2/", WpfPageUrl.ToGlobal("~MainSystem/"));
                Assert.Equal("/B2/Images/Favicon.ico", WpfPageUrl.ToGlobal("~MainSystem/Images/Favicon.ico"));
                Assert.Equal("/B2/O/B3System/Default.aspx", WpfPageUrl.ToGlobal("~B3System/Default.aspx"));
                Assert.Equal("/B2/a.aspx", WpfPageUrl.ToGlobal("/a.aspx"));
                Assert.Equal("http://127.0.0.1/x.aspx", WpfPageUrl.ToGlobal("http://127.0.0.1/x.aspx"));
                // A relative URL names no system: UrlNormalize leaves it, ToGlobal refuses it.
                Assert.Equal("Tools/a.aspx", WpfPageUrl.UrlNormalize("Tools/a.aspx"));
                Assert.Throws<WpfException>(() => WpfPageUrl.ToGlobal("Tools/a.aspx"));
            } finally {
                // Wpf.SubSystem is shared state, so it is reset even when an assertion fails,
                // keeping it from leaking into other tests.
                Wpf.SubSystem = null;
            }
        }
    }
}
