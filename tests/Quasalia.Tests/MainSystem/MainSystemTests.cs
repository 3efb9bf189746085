/*
 * Tests MainSystem's password policy, account lockout, login-control matching and system list
 * without a running site. The policy and lockout tests set MainSystemConfig items through
 * ConfigurationCenter only for the duration of one action. The login-control test checks how
 * LoginControl picks an item from a user's role schema and the page url. The system-list tests
 * check that SystemManager builds endpoints from a system collection and refuses bad entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.DFXaml2;
using Forks.Utils.Configuration;
using Quasalia.MainSystem;
using Quasalia.MainSystem.LoginControls;
using Quasalia.MainSystem.Utils;
using Xunit;
using SystemEntry = Quasalia.MainSystem.System;
using RoleSchema = Quasalia.MainSystem.LoginControls.RoleSchema;

namespace Quasalia.Tests.MainSystem {

    public class MainSystemTests {

        /// <summary>Sets MainSystemConfig's item (null: back to the default) for the duration of the action.</summary>
        static void WithConfig(IDictionary<string, object> values, Action action) {
            // A MainSystemConfig is built before the keys below are indexed; only its construction
            // matters here, because the instance is discarded.
            new MainSystemConfig();
            try {
                // Keys are the config class's full name plus the item, e.g.
                // "Quasalia.MainSystem.MainSystemConfig.PasswordMinLength".
                foreach (var v in values) ConfigurationCenter.Default["Quasalia.MainSystem.MainSystemConfig." + v.Key].Value = v.Value;
                action();
            } finally {
                // Runs in finally, so a failing assertion inside the action still resets every
                // item it set.
                foreach (var v in values) ConfigurationCenter.Default["Quasalia.MainSystem.MainSystemConfig." + v.Key].Value = null;
            }
        }

        [Fact]
        public void PasswordsFollowThePolicy() {
            // With no policy items set, even a one-character password raises nothing.
            PasswordUtil.CheckPasswordChars("a");
            var policy = new Dictionary<string, object> {
                { "PasswordMinLength", 6 }, { "PasswordSmalLetterMinCount", 1 }, { "PasswordCaptionLetterMinCount", 1 },
                { "PasswordNumberMinCount", 1 }, { "PasswordOtherSymbolsMinCount", 1 }
            };
            WithConfig(policy, () => {
                // "Ab1!xy" meets every rule: six characters, with one lowercase letter, one
                // uppercase letter, one digit and one other symbol.
                PasswordUtil.CheckPasswordChars("Ab1!xy");
                // Each of the following passwords breaks exactly one rule; "Ab1!" has only 4
                // characters. The message is matched by substring.
                Assert.Contains("最小密码长度6", Assert.Throws<Exception>(() => PasswordUtil.CheckPasswordChars("Ab1!")).Message);
                Assert.Contains("小写字母", Assert.Throws<Exception>(() => PasswordUtil.CheckPasswordChars("AB1!XY")).Message);
                Assert.Contains("大写字母", Assert.Throws<Exception>(() => PasswordUtil.CheckPasswordChars("ab1!xy")).Message);
                Assert.Contains("数字", Assert.Throws<Exception>(() => PasswordUtil.CheckPasswordChars("Abc!xy")).Message);
                Assert.Contains("其他符号", Assert.Throws<Exception>(() => PasswordUtil.CheckPasswordChars("Ab1cxy")).Message);
            });
            // A configured prompt replaces the rule's own message.
            WithConfig(new Dictionary<string, object> { { "PasswordMinLength", 6 }, { "PasswordPolicyPrompt", "至少六位" } },
                () => Assert.Equal("至少六位", Assert.Throws<Exception>(() => PasswordUtil.CheckPasswordChars("abc")).Message));
        }

        [Fact]
        public void WrongPasswordsLockTheAccount() {
            // With one allowed error and a ten-minute lock, a single wrong password locks the
            // account, and the message names the minutes.
            WithConfig(new Dictionary<string, object> { { "MaxLoginErrorCount", 1 }, { "LoginErrorLockMinutes", 10 } }, () => {
                var config = new MainSystemConfig();
                // Before any error the user is not locked, so this raises nothing.
                PasswordUtil.TestUserIsLocked("one", config);
                PasswordUtil.TouchPasswordError("one", config);
                Assert.Contains("请10分钟后再试", Assert.Throws<Exception>(() => PasswordUtil.TestUserIsLocked("one", config)).Message);
            });
            WithConfig(new Dictionary<string, object> { { "MaxLoginErrorCount", 3 } }, () => {
                var config = new MainSystemConfig();
                PasswordUtil.TouchPasswordError("three", config);
                PasswordUtil.TouchPasswordError("three", config);
                // Clearing resets the count, so after the next two errors the count is 2 and the
                // check at 335 still passes.
                PasswordUtil.ClearPasswordError("three", config);
                PasswordUtil.TouchPasswordError("three", config);
                PasswordUtil.TouchPasswordError("three", config);
                PasswordUtil.TestUserIsLocked("three", config);
                // The third error since the clear reaches MaxLoginErrorCount of 3, so the account
                // is now locked.
                PasswordUtil.TouchPasswordError("three", config);
                Assert.ThrowsAny<Exception>(() => PasswordUtil.TestUserIsLocked("three", config));
            });
        }

        [Fact]
        public void LoginControlTakesTheFirstMatchingItemOfThePage() {
            var control = new LoginControl();
            // The condition of this item is And of schema "manager" and Not of an empty Or. The
            // match at 354 shows that the empty Or counts as false, so Not makes that part true.
            control.Items.Add(new Item {
                LoginUrl = "/Mobile/Login.aspx", Name = "no managers", Permit = false,
                Condition = new And { new RoleSchema { Name = "manager" }, new Not { Condition = new Or() } }
            });
            control.Items.Add(new Item {
                LoginUrl = "/Mobile/Login.aspx", Name = "staff", Permit = true,
                Condition = new Or { new RoleSchema { Name = "manager" }, new RoleSchema { Name = "default" } }
            });
            // The control reads the logged-in user from the dictionary's "User" entry.
            Func<string, IDictionary<string, object>> login = schema =>
                new Dictionary<string, object> { { "User", new WpfUser("u", new byte[16]) { RoleSchema = schema } } };
            // Both the role-schema name ("Manager" against "manager") and the url are matched
            // without regard to case. The first matching item wins even though its Permit is
            // false.
            Assert.Equal("no managers", control.GetMatchedItem(login("Manager"), "/mobile/login.aspx").Name);
            Assert.Equal("staff", control.GetMatchedItem(login("default"), "/Mobile/Login.aspx").Name);
            // A schema that no item names gives null rather than a default item.
            Assert.Null(control.GetMatchedItem(login("mobile"), "/Mobile/Login.aspx"));
            // A matching role on a different url gives null as well.
            Assert.Null(control.GetMatchedItem(login("default"), "/Login.aspx"));
        }

        /// <summary>
        /// Builds a SystemManager from the given entries; the constructor checks them, so the
        /// throws at 383–386 come from it.
        /// </summary>
        static SystemManager Systems(params SystemEntry[] items) {
            var systems = new SystemCollection();
            foreach (var item in items) systems.Items.Add(item);
            return new SystemManager(systems);
        }

        [Fact]
        public void SystemsAreSubsitesReachedOverHttp() {
            var root = Path.GetDirectoryName(typeof(MainSystemTests).Assembly.Location);
            while (!File.Exists(Path.Combine(root, "Quasalia.slnx"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            var shipped = (SystemCollection)DFXamlUtil.Load(File.OpenRead(Path.Combine(root, "web/MainSystem/config/systems.xml")));
            // Shipped systems reach their MessagingHandler.aspx over http; MainSystem itself has
            // the endpoint "(local)".
            Assert.Equal(new[] { "B3ClientService|http://127.0.0.1:8089/B2/O/B3ClientService/MessagingHandler.aspx",
                "B3System|http://127.0.0.1:8089/B2/O/B3System/MessagingHandler.aspx", "MainSystem|(local)" },
                new SystemManager(shipped).Select(s => s.Name + "|" + s.EndPointUrl));

            var manager = new SystemManager((SystemCollection)DFXamlUtil.Load("<SystemCollection xmlns='clr-namespace:Quasalia.MainSystem;assembly=Quasalia.MainSystem'>" +
                "<System Name='B3' DisplayName='屠宰' WebRoot='http://127.0.0.1/B2/O/B3/'/></SystemCollection>"));
            // The collection names only B3, yet the manager also lists MainSystem.
            Assert.Equal(new[] { "B3", "MainSystem" }, manager.Select(s => s.Name).OrderBy(n => n));
            // Exist ignores case in the name.
            Assert.True(manager.Exist("b3"));
            // The endpoint is the WebRoot with "MessagingHandler.aspx" appended.
            Assert.Equal("http://127.0.0.1/B2/O/B3/MessagingHandler.aspx", manager.Get("B3").EndPointUrl);
            Assert.Equal("(local)", manager.Get("MainSystem").EndPointUrl);
            // An unknown name raises WpfException rather than returning null.
            Assert.Throws<WpfException>(() => manager.Get("Crm"));

            // Refused inputs: an https WebRoot, a WebRoot at the server root, a WebRoot given for
            // MainSystem itself, and two systems sharing one endpoint.
            Assert.Throws<WpfException>(() => Systems(new SystemEntry { Name = "B3", WebRoot = "https://127.0.0.1/B2/O/B3/" }));
            Assert.Throws<WpfException>(() => Systems(new SystemEntry { Name = "B3", WebRoot = "http://127.0.0.1/" }));
            Assert.Throws<WpfException>(() => Systems(new SystemEntry { Name = "MainSystem", WebRoot = "http://127.0.0.1/B2/O/M/" }));
            Assert.Throws<WpfException>(() => Systems(new SystemEntry { Name = "A", EndPointUrl = "http://127.0.0.1/x" },
                                                       new SystemEntry { Name = "B", EndPointUrl = "http://127.0.0.1/x" }));
        }
    }
}
