using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.License;
using FendaVan.WebPluginFramework.CommonStructs;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.Messaging;
using Forks.EnterpriseServices.DomainObjects2;
using Quasalia.MainSystem;
using Quasalia.MainSystem.Messages;
using Quasalia.TestHost;
using Xunit;

namespace Quasalia.Tests.MainSystem {

    /// <summary>
    /// Stands in for MainSystem's plugin class in the test's copy of the site. Global.Init sets up the login chain and
    /// stops at the licence (the dongle key is missing); what a passed licence check leaves behind comes from here: the
    /// licence dictionary that Global holds, with a LicenseInfo built by the test. The rest is the plugin class's own.
    /// </summary>
    public sealed class LicencedMainSystem : IPluginClass {

        public void OnInit() {
            try {
                Global.Init();
            } catch (Exception e) when (e.Message.Contains("Quasalia.MainSystem.debug.dog")) {
            }
            typeof(Global).GetMethod("InitSystemManager", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var licence = new LicenseInfo { Expire = DateTime.Today.AddYears(1), MaxUsers = 2, EnabledFolders = new string[0], NoFolderControl = true };
            typeof(Global).GetField("mLicenses", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new Dictionary<string, LicenseInfo> { { "MainSystem", licence } });
            PluginClass.Join();
        }
    }

    public class MainSystemHostTests {

        /// <summary>A started copy of web/MainSystem (or another site MainSystem heads) with a new database holding the platform's first rows and a user.</summary>
        internal static WebApp Start(bool behindLicence, string site = "MainSystem") {
            var root = Path.GetDirectoryName(typeof(MainSystemHostTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "Quasalia.slnx"))) root = Path.GetDirectoryName(root);
            var app = WebApp.Start(Path.Combine(root, "web", site), site == "MainSystem" ? "/B2" : "/B2/O/" + site, typeof(MainSystemHostTests).Assembly);
            if (behindLicence) {
                var plugin = Path.Combine(app.Root, "config/plugins/MainSystem.xml");
                File.WriteAllText(plugin, File.ReadAllText(plugin).Replace("Quasalia.MainSystem.PluginClass, Quasalia.MainSystem",
                    typeof(LicencedMainSystem).FullName + ", " + typeof(LicencedMainSystem).Assembly.GetName().Name));
            }
            // The start, at the first request, installs the database with the platform's first rows; then a user is added.
            app.Get("Tools/ViewHelp.aspx?NoHelp=1");
            using (var session = Dmo.NewSession(Path.Combine(app.Root, "App_Data", site + ".db"))) {
                session.ExecuteSqlNonQuery("INSERT INTO WPF_User (Name, Password) values(@Name, @Password)", "@Name;@Password", "tester",
                    System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.Unicode.GetBytes("secret")));
                session.Commit();
            }
            return app;
        }

        [Fact]
        public void TheRealStartStopsAtTheLicence() {
            using (var app = Start(false)) {
                var page = app.Get("Mobile/Login.aspx").Text;
                Assert.Contains("系统因为下述原因被关闭", page);
                Assert.Contains("Quasalia.MainSystem.debug.dog", page);
            }
        }

        /// <summary>Posts to the application in memory, as another system's messages reach MessagingHandler.aspx.</summary>
        sealed class HostClient : IHttpClient {
            readonly WebApp mApp;
            public HostClient(WebApp app) { mApp = app; }
            public byte[] Post(string url, byte[] body) {
                var answer = mApp.Send(new HostRequest("POST", url) { Body = body });
                Assert.Equal(200, answer.Status);
                return answer.Body;
            }
        }

        internal static HostResponse LogIn(WebApp app, string password) {
            return app.Post("Mobile/Login.aspx", new Dictionary<string, string> { { "Name", "tester" }, { "Password", password } });
        }

        [Fact]
        public void UsersWorkBehindTheLicence() {
            using (var app = Start(true)) {
                Assert.Contains("用户名或密码不正确", LogIn(app, "wrong").Text);
                var login = LogIn(app, "secret");
                Assert.Equal(302, login.Status);
                var ticket = login.Headers["Set-Cookie"].Split(';')[0].Substring("EasyAuth=".Length);

                // A later page request resolves the cookie: the favourite goes to its user.
                app.Get("AddFavoriteMenu.aspx?id=&title=%E9%A6%96%E9%A1%B5&url=" + Uri.EscapeDataString("https://127.0.0.1/B2/Mobile/Default.aspx"));

                // BL calls as another system sends them over MessagingHandler.aspx, with the user's ticket.
                var main = EndPoint.Http("/B2/MessagingHandler.aspx", new HostClient(app));
                Func<string, DomainSpace, DomainSpace> call = (command, space) => {
                    var answer = main.Send("/MainSystem/Main/" + command, new Message(Guid.NewGuid().ToString("N"), space, ticket) { Sender = "B3" });
                    if (answer.Error != null) throw new Exception(answer.Error.Message);
                    return answer.Space;
                };
                var favourite = Assert.Single(call("FavoriteMenus/GetFavoriteMenusMethod", new DomainSpace()).As<FavoriteMenuStruct[]>("result"));
                Assert.Equal(new[] { "首页", "/B2/Mobile/Default.aspx", "MainSystem" }, new[] { favourite.Name, favourite.Url, favourite.SubSystem });
                Assert.Equal("tester", call("Auth/GetUserNameByTicket", new DomainSpace { { "ticket", ticket } })["result"]);
                Assert.Equal(new[] { "MainSystem" }, call("Systems/GetAll", new DomainSpace())["names"]);

                call("Messages/SendMessageMethod", new DomainSpace { { "message", MessageStruct.New("system", "通知", "下午停电") }, { "userNames", new[] { "tester" } } });
                // MainSystem's JSON-RPC calls are checked against its sessions (the EasyAuth cookie).
                Func<string, string> rpc = method => app.Send(new HostRequest("POST", "/B2/Rest.aspx") {
                    Body = System.Text.Encoding.UTF8.GetBytes("{\"id\":1,\"method\":\"/MainSystem/MainSystem/Rpcs/" + method + "\",\"params\":[]}") }).Text;
                Assert.Contains("\"result\":1", rpc("UserRpc/GetUnReadMessageCount"));
                Assert.Equal(true, call("Messages/HasUnReadMessage", new DomainSpace())["result"]);
                var message = Assert.Single(call("Messages/ReadUnReadMessage", new DomainSpace()).As<UserMessage[]>("result"));
                Assert.Equal("通知", message.Message_Category);
                Assert.Equal(false, call("Messages/HasUnReadMessage", new DomainSpace())["result"]);

                call("Auth/ChangePassword", new DomainSpace { { "oldPwd", "secret" }, { "newPwd", "secret2" } });
                call("Auth/Logout", new DomainSpace { { "id", ticket } });
                Assert.Contains("Unauthorized", rpc("UserRpc/GetUnReadMessageCount"));
                Assert.Equal("", call("Auth/GetUserNameByTicket", new DomainSpace { { "ticket", ticket } })["result"]);
                Assert.Contains("用户名或密码不正确", LogIn(app, "secret").Text);
                Assert.Equal(302, LogIn(app, "secret2").Status);
            }
        }
    }
}
