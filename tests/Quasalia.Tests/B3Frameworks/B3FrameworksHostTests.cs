using System.Text;
using Quasalia.Tests.MainSystem;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.B3Frameworks {

    public class B3FrameworksHostTests {

        static string Rest(WebApp app, string method, string args) {
            var json = "{\"id\":1,\"method\":\"/MainSystem/B3Frameworks/Rpcs/" + method + "\",\"params\":[" + args + "]}";
            return app.Send(new HostRequest("POST", "/B2/Rest.aspx") { Body = Encoding.UTF8.GetBytes(json) }).Text;
        }

        /// <summary>Its RPCs over Rest.aspx in the MainSystem site behind the licence, as the logged-in user.</summary>
        [Fact]
        public void ItsRpcsAnswerOverRestAspx() {
            using (var app = MainSystemHostTests.Start(true)) {
                Assert.Equal(302, MainSystemHostTests.LogIn(app, "secret").Status);
                Assert.Equal("{\"id\":1,\"result\":0}", Rest(app, "UserMessageRpc/GetUnReadMessageCount", ""));
                Assert.Equal("{\"id\":1,\"result\":null}", Rest(app, "DesktopRpc/AddIcon", "\"m1\",\"首页\""));
                Assert.Contains("此菜单已经添加到桌面", Rest(app, "DesktopRpc/AddIcon", "\"m1\",\"首页\""));
                Rest(app, "DesktopRpc/RemoveIcon", "\"m1\"");
                Assert.Equal("{\"id\":1,\"result\":null}", Rest(app, "DesktopRpc/AddIcon", "\"m1\",\"首页\""));
            }
        }
    }
}
