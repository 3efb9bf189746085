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
using Newtonsoft.Json.Linq;
using Xunit;

namespace Quasalia.Tests.MainSystem {

    /// <summary>
    /// Stands in for MainSystem's plugin class in the test's copy of the site. Global.Init sets up the login chain and
    /// stops at the licence (the dongle key is missing); what a passed licence check leaves behind comes from here: the
    /// licence dictionary that Global holds, a LicenseInfo built by the test for each system. The rest is the plugin class's own.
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
                .SetValue(null, Global.Systems.ToDictionary(s => s.Name, s => licence));
            PluginClass.Join();
        }
    }

    public class MainSystemHostTests {

        /// <summary>
        /// A started copy of web/MainSystem (or another site MainSystem heads) with a new database holding the platform's
        /// first rows and a user; <paramref name="configure"/> gets the copy's folder before the start.
        /// </summary>
        internal static WebApp Start(bool behindLicence, string site = "MainSystem", Action<string> configure = null) {
            var root = Path.GetDirectoryName(typeof(MainSystemHostTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "Quasalia.slnx"))) root = Path.GetDirectoryName(root);
            var app = WebApp.Start(Path.Combine(root, "web", site), site == "MainSystem" ? "/B2" : "/B2/O/" + site, typeof(MainSystemHostTests).Assembly);
            if (behindLicence) {
                var plugin = Path.Combine(app.Root, "config/plugins/MainSystem.xml");
                File.WriteAllText(plugin, File.ReadAllText(plugin).Replace("Quasalia.MainSystem.PluginClass, Quasalia.MainSystem",
                    typeof(LicencedMainSystem).FullName + ", " + typeof(LicencedMainSystem).Assembly.GetName().Name));
            }
            configure?.Invoke(app.Root);
            // The start, at the first request, installs the database with the platform's first rows; then a user is added.
            app.Get("Tools/ViewHelp.aspx?NoHelp=1");
            using (var session = Dmo.NewSession(Path.Combine(app.Root, "App_Data", site + ".db"))) {
                session.ExecuteSqlNonQuery("INSERT INTO WPF_User (Name, Password) values(@Name, @Password)", "@Name;@Password", "tester",
                    System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.Unicode.GetBytes("secret")));
                session.Commit();
            }
            return app;
        }

        /// <summary>
        /// An older database: the install records of B3Frameworks and MainSystem predate some of their patches, and its
        /// departments have no code yet. The next start runs those patches (catalog queries answered on SQLite).
        /// </summary>
        [Fact]
        public void AnOlderDatabaseIsUpgradedByThePatchesNewToIt() {
            byte[] database;
            using (var old = Start(false)) {
                var file = Path.Combine(old.Root, "App_Data", "MainSystem.db");
                using (var session = Dmo.NewSession(file)) {
                    session.ExecuteSqlNonQuery(@"UPDATE WPF_InstalledPlugins SET Version = '0.1' WHERE Name IN ('B3Frameworks', 'MainSystem');
DELETE FROM WPF_InstalledPatches WHERE PatchClass LIKE '%.P140212AddDepartmentCode' OR PatchClass LIKE '%.P20140225AddDomainCode'
    OR PatchClass LIKE '%.FixFavoriteMenuPrimaryKey' OR PatchClass LIKE '%.SubSystemChangeNamee6toE6';
DROP TABLE B3Frameworks_Department;
CREATE TABLE B3Frameworks_Department (ID INTEGER PRIMARY KEY, Name TEXT NOT NULL);
INSERT INTO B3Frameworks_Department (ID, Name) VALUES (5, '办公室'), (6, '仓储部');
INSERT INTO MainSystem_FavoriteMenu (UserID, SubSystem, Name, Url, Sequence) VALUES (1, 'e6', '首页', '/B2/O/e6/Center.aspx', 1)");
                    session.Commit();
                }
                database = File.ReadAllBytes(file);
            }
            var root = Path.GetDirectoryName(typeof(MainSystemHostTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "Quasalia.slnx"))) root = Path.GetDirectoryName(root);
            using (var app = WebApp.Start(Path.Combine(root, "web", "MainSystem"), "/B2", typeof(MainSystemHostTests).Assembly)) {
                var file = Path.Combine(app.Root, "App_Data", "MainSystem.db");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, database);
                Assert.Contains("Quasalia.MainSystem.debug.dog", app.Get("Tools/ViewHelp.aspx?NoHelp=1").Text);
                using (var session = Dmo.NewSession(file)) {
                    var patches = (string)session.ExecuteSqlScalar("SELECT group_concat(OperationObject, ' ') FROM (SELECT OperationObject FROM WPF_InstallLogs WHERE Operation = '补丁' AND Success = 1 ORDER BY ID)");
                    Assert.Equal(new[] { "P140212AddDepartmentCode", "P20140225AddDomainCode", "FixFavoriteMenuPrimaryKey", "SubSystemChangeNamee6toE6" },
                        patches.Split(' ').Select(p => p.Substring(p.LastIndexOf('.') + 1)));
                    Assert.Equal(0L, session.ExecuteSqlScalar("SELECT COUNT(*) FROM WPF_InstallLogs WHERE Success = 0"));
                    Assert.Equal("5,6", session.ExecuteSqlScalar("SELECT group_concat(Code) FROM B3Frameworks_Department ORDER BY ID"));
                    Assert.Equal("/B2/O/E6/Center.aspx", session.ExecuteSqlScalar("SELECT Url FROM MainSystem_FavoriteMenu"));
                    Assert.Equal(2L, session.ExecuteSqlScalar("SELECT COUNT(*) FROM WPF_InstallLogs WHERE Operation = '更新'"));
                }
            }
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
                Assert.Equal(new[] { "B3ClientService", "B3System", "MainSystem" }, call("Systems/GetAll", new DomainSpace())["names"]);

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

        /// <summary>MainSystem's own RPCs over Rest.aspx as the logged-in user, and the settings of its site that they read.</summary>
        [Fact]
        public void ItsRpcsAndTheLicenceWarningWorkWithTheSitesSettings() {
            using (var app = Start(true)) {
                Assert.Equal(302, LogIn(app, "secret").Status);
                Func<string, string, JObject> rpc = (method, args) => JObject.Parse(app.Send(new HostRequest("POST", "/B2/Rest.aspx") {
                    Body = System.Text.Encoding.UTF8.GetBytes("{\"id\":1,\"method\":\"/MainSystem/" + method + "\",\"params\":[" + args + "]}") }).Text);

                // The user of role schema default, whose RoleID is no data-form field.
                var user = rpc("MainSystem/Rpcs/UserRpc/GetCurrentUser", "")["result"];
                Assert.Equal(new[] { "tester", "default" }, new[] { (string)user["Name"], (string)user["RoleSchema"] });

                // Users found by a part of their names, as a table.
                var found = rpc("MainSystem/Rpcs/UserRpc/Search", "\"er\"")["result"];
                Assert.Equal("用户名", (string)found["Columns"][0]["Prompt"]);
                Assert.Equal(new[] { "internal", "tester", "userAdmin" }, found["Rows"].Select(r => (string)r[0]).OrderBy(n => n, StringComparer.Ordinal));
                Assert.Empty(rpc("MainSystem/Rpcs/UserRpc/Search", "\"nobody\"")["result"]["Rows"]);

                // Short URLs on the site's public address (a setting that points at this machine).
                var first = (string)rpc("MainSystem/Rpcs/ShortUrlRpc/GetInernetShortUrl", "\"~MainSystem/Center.aspx\"")["result"];
                var second = (string)rpc("MainSystem/Rpcs/ShortUrlRpc/GetInernetShortUrl", "\"~B3ClientService/Tools/ViewHelp.aspx\"")["result"];
                Assert.StartsWith("http://127.0.0.1:8089/B2/S.aspx?ID=", first);
                Assert.StartsWith("http://127.0.0.1:8089/B2/S.aspx?ID=", second);
                Assert.NotEqual(first, second);
                Assert.Equal(first, (string)rpc("MainSystem/Rpcs/ShortUrlRpc/GetInernetShortUrl", "\"~MainSystem/Center.aspx\"")["result"]);
                Assert.Equal("Center.aspx不是有效的内部地址，请以~系统名开始", (string)rpc("MainSystem/Rpcs/ShortUrlRpc/GetInernetShortUrl", "\"Center.aspx\"")["error"]["message"]);

                // The old choice boxes as Hippo's (registered at the start): the systems of systems.xml, MainSystem added.
                var systems = rpc("Hippo/HippoRpcs/QueryChoiceBox", "\"/MainSystem/ChoiceBox/Wpf_Systems\",{\"Input\":\"\",\"CodeArgs\":{\"code\":\"\"}}")["result"]["Data"];
                Assert.Equal(new[] { "Value", "DisValue" }, systems["Columns"].Select(c => (string)c["Name"]));
                Assert.Equal(new[] { "B3ClientService|客户端服务", "B3System|B3系统", "MainSystem|主数据" }, systems["Rows"].Select(r => r[0] + "|" + r[1]));
                Assert.Equal("[Hippo ChoiceBox] \"/MainSystem/ChoiceBox/Nothing\" not registered",
                    (string)rpc("Hippo/HippoRpcs/QueryChoiceBox", "\"/MainSystem/ChoiceBox/Nothing\",{\"Input\":\"\"}")["error"]["message"]);

                // The licence warning of Warnings.xml, run as the engine's timer runs it: with the test's licence nearly out, the administrators are told.
                Assert.Equal("请及时更新授权信息", app.BehindLicence((Func<string>)LicenceWarningOfSystem));
            }
        }

        private static string LicenceWarningOfSystem() {
            var wpf = typeof(WpfUser).Assembly;
            var info = (LicenseInfo)wpf.GetType("FendaVan.WebPluginFramework.License.LicenseMan").GetProperty("Info").GetValue(null);
            info.Expire = DateTime.Now.AddDays(10);
            var engine = typeof(FendaVan.WebPluginFramework.Messages.WarningEngine);
            Assert.Contains(((IEnumerable<FendaVan.WebPluginFramework.Messages.WarningWorker>)engine.GetField("mWorkers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)),
                worker => worker.GetType().Name == "LicenseWarningWorker");
            ((Action)engine.GetField("mRunWorkers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))();
            BLContext.Current = new WpfInternalBLContext();
            var box = wpf.GetType("FendaVan.WebPluginFramework.Messages.MessageBox").GetMethod("Get").Invoke(null, new object[] { BIFactory.Create<IUserBL>().Get("system").ID });
            return string.Join("|", ((System.Collections.IEnumerable)box).Cast<object>()
                .Select(m => ((FendaVan.WebPluginFramework.Messages.Message)m.GetType().GetProperty("Message").GetValue(m)).Content));
        }
    }
}
