/*
 * Runs the framework's start on a temporary SQLite folder and tests the user, role, group,
 * plugin-install, saved-input and join-query code against it. WpfDb writes a settings file with
 * two role schemas and a System plugin with one function group. It then runs only the needed steps
 * from the start's private init queue and deletes the folder on Dispose. DatabaseCollection shares
 * one WpfDb across every class marked [Collection("Database")], so rows a test adds stay in place
 * for the later tests; the tests here therefore use fresh names. Each test runs under the internal
 * BL context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.Initing;
using FendaVan.WebPluginFramework.Install;
using FendaVan.WebPluginFramework.Plugins;
using FendaVan.WebPluginFramework.Security;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Xunit;

namespace Quasalia.Tests.Orm {

    /// <summary>003's start, as far as its user, role and group BLs need it, on a temporary SQLite file.</summary>
    public sealed class WpfDb : IDisposable {

        /// <summary>
        /// A new Guid per instance keeps folders from different runs apart.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "wpf-db-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Writes the config files, then runs part of the framework's start on them. The database
        /// file wpf.db is created inside Folder by the DomainObject step.
        /// </summary>
        public WpfDb() {
            var config = Path.Combine(Folder, "config");
            Directory.CreateDirectory(Path.Combine(config, "plugins"));
            // The role schemas default and mobile are the ones the tests give their users; the
            // "mobile" user at 653 relies on this file.
            File.WriteAllText(Path.Combine(config, WpfSettings.FileName), "<WpfSettings ConnectionString='" + Path.Combine(Folder, "wpf.db") +
                "'><RoleSchema Name='default' DisplayName='用户'/><RoleSchema Name='mobile' DisplayName='移动用户'/></WpfSettings>");
            // The System plugin loads the framework's own assembly. Its group 系统维护 holds three
            // functions with bit masks 2, 4 and 8, which the rights test combines.
            File.WriteAllText(Path.Combine(config, "plugins", "System.xml"), "<Plugin Name='System' DisplayName='系统' Version='1.0'>" +
                "<Assembly File='" + typeof(WpfUser).Assembly.Location + "' Types='Main,BO,BL'/><FunctionGroup Name='系统维护'>" +
                "<Function Name='用户管理' BitMask='2'/><Function Name='系统参数' BitMask='4'/><Function Name='备份' BitMask='8'/></FunctionGroup></Plugin>");
            // The steps of 003's own start that these BLs need (a maintenance start: no licence, no plates); the
            // DomainObject step installs the database.
            var context = FendaVan.WebPluginFramework.Wpf.Init(Folder, StartUpType.Maintains);
            // The queue is a private field of the InitContext, read by reflection.
            var queue = (IEnumerable<IInitStep>)typeof(InitContext).GetField("mStepQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(context);
            var needed = new[] { "UserCache", "WpfSettings", "PluginManager", "Business interface", "DomainObject" };
            // Where keeps the queue's order, so the chosen steps run in the same order as in a
            // full start.
            foreach (var step in queue.Where(s => needed.Contains(s.Name)).ToList()) {
                step.Execute(context);
            }
        }

        public void Dispose() {
            // Resets logging before the folder, database included, is removed with all its files.
            Forks.Utils.Logging.Log.Init(null);
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>The tests on the process's default database, which one WpfDb starts.</summary>
    [CollectionDefinition("Database")]
    public sealed class DatabaseCollection : ICollectionFixture<WpfDb> { }

    [Collection("Database")]
    public sealed class WpfDbTests : IDisposable {

        private readonly WpfDb mDb;

        // Calls run as the internal user, as 003's own background work does.
        public WpfDbTests(WpfDb db) {
            mDb = db;
            BLContext.Current = new WpfInternalBLContext();
        }

        public void Dispose() {
            BLContext.Current = null;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this BL is created before
        /// BLContext.Current is set.
        /// </summary>
        private readonly IUserBL mUsers = BIFactory.Create<IUserBL>();
        /// <summary>
        /// The System plugin as defined by the fixture's System.xml.
        /// </summary>
        private readonly Plugin mSystem = PluginManager.Current.FindByName("System");
        /// <summary>
        /// Matches the FunctionGroup name in System.xml; other group names raise WpfException (see
        /// 658).
        /// </summary>
        private const string Group = "系统维护";

        /// <summary>
        /// MD5 over the UTF-16 bytes of the password, the form in which passwords are stored
        /// (checked at 619).
        /// </summary>
        private static byte[] Md5(string password) {
            using (var md5 = System.Security.Cryptography.MD5.Create()) {
                return md5.ComputeHash(System.Text.Encoding.Unicode.GetBytes(password));
            }
        }

        /// <summary>
        /// Reads every row of T whose field equals the value, ordered by the given field ascending,
        /// in a session of its own.
        /// </summary>
        private static List<T> List<T>(string field, object value, string order = "ID") {
            var query = new DmoQuery(typeof(T));
            query.Where.Conditions.Add(DQCondition.EQ(field, value));
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create(order));
            using (var s = Dmo.NewSession()) {
                return s.ExecuteList(query).Cast<T>().ToList();
            }
        }

        /// <summary>
        /// Pre-patch probe; its static counter adds up runs across every install in the test.
        /// </summary>
        [DataPrePatch]
        public sealed class ProbePrePatch : IDataPatch {
            public static int Runs;
            public void Execute(TransactionContext context) { Runs++; }
        }

        /// <summary>
        /// Data-patch probe; Fail makes it throw after counting the run, which is used to test the
        /// rollback.
        /// </summary>
        [DataPatch]
        public sealed class ProbePatch : IDataPatch {
            public static int Runs;
            public static bool Fail;
            public void Execute(TransactionContext context) {
                Runs++;
                if (Fail) throw new InvalidOperationException("probe failed");
            }
        }

        /// <summary>
        /// One plugin's install logs in ID order, as "operation class success". Splitting on '.'
        /// and '+' cuts a nested class name such as "…WpfDbTests+ProbePatch" to "ProbePatch"; an
        /// empty object gives the double space seen in "安装  True".
        /// </summary>
        private static List<string> Logs(string plugin) {
            return List<InstallLog>("Plugin", plugin).Select(l => l.Operation + " " + l.OperationObject.Split('.', '+').Last() + " " + l.Success).ToList();
        }

        [Fact]
        public void PluginsAreInstalledWithTheirSeedsAndPatchesOnceAndUpgradedByVersion() {
            // The start installed System: its tables and first rows; its patches, for older data, only marked.
            var installed = BIFactory.Create<IInstalledPluginBL>();
            Assert.Equal("1.0", installed.GetAll().Single(p => p.Name == "System").Version);
            var system = Logs("System");
            // Entries 0, 10 and 11 of System's logs: patches are marked first, and the sync and
            // the install come after them.
            Assert.Equal(new[] { "标记补丁 BLMethodEventsRecPatch True", "同步  True", "安装  True" }, new[] { system[0], system[10], system[11] });
            // The three seeded users, in ID order.
            Assert.Equal(new[] { "system", "userAdmin", "internal" }, List<WpfUser>("Stopped", false).Select(u => u.Name).Take(3));

            var plugins = Path.Combine(mDb.Folder, "config", "plugins");
            // Writes Probe.xml at the given version on top of System, reloads the plugins, sets
            // the failure flag and runs the patch step.
            Action<string, bool> install = (version, fail) => {
                File.WriteAllText(Path.Combine(plugins, "Probe.xml"), "<Plugin Name='Probe' Version='" + version + "' RelyOn='System'><Assembly File='" + typeof(ProbePatch).Assembly.Location + "' Types='Main'/></Plugin>");
                PluginManager.Init(plugins);
                ProbePatch.Fail = fail;
                new PluginPatch().Execute();
            };
            Func<string> version = () => installed.GetAll().Single(p => p.Name == "Probe").Version;
            try {
                // The first install only marks the patches, and a second run at the same version
                // does nothing, so both counters stay 0.
                install("1", false);
                install("1", false);
                Assert.Equal(new[] { 0, 0 }, new[] { ProbePrePatch.Runs, ProbePatch.Runs });
                // Version 2 runs the patches new to it (here: those whose records are gone); a failing one undoes it all.
                using (var session = Dmo.NewSession()) {
                    // Removing the patch records makes both patches new to the next version.
                    foreach (var patch in new[] { typeof(ProbePrePatch), typeof(ProbePatch) }) session.Delete(new InstalledPatch { Plugin = "Probe", PatchClass = patch.FullName });
                    session.Commit();
                }
                // The failing run counts one pre-patch run and one patch run, then undoes
                // everything: no patch records remain and the version stays "1".
                Assert.Equal("probe failed", Assert.Throws<InvalidOperationException>(() => install("2", true)).Message);
                Assert.DoesNotContain(BIFactory.Create<IInstalledPatchBL>().GetAll(), p => p.Plugin == "Probe");
                Assert.Equal("1", version());
                // The retry runs both patches again (counts 2, 2); the repeat at version 2 runs
                // nothing new.
                install("2", false);
                install("2", false);
                Assert.Equal(new[] { 2, 2 }, new[] { ProbePrePatch.Runs, ProbePatch.Runs });
                Assert.Equal("2", version());
                // Of the failed run, only the "False" log of ProbePatch remains; the pre-patch's
                // success log from that run is gone with the rollback.
                Assert.Equal(new[] { "标记补丁 ProbePatch True", "标记补丁 ProbePrePatch True", "安装  True", "补丁 ProbePatch False",
                    "补丁 ProbePrePatch True", "补丁 ProbePatch True", "更新  True" }, Logs("Probe"));
                // Installing Probe leaves System's logs untouched.
                Assert.Equal(system, Logs("System"));
            } finally {
                // Removes Probe and reloads the plugins even when an assertion fails, so later
                // tests see only System.
                File.Delete(Path.Combine(plugins, "Probe.xml"));
                PluginManager.Init(plugins);
            }
        }

        [Fact]
        public void UsersAreCreatedCheckedByTheirMd5PasswordChangedStoppedAndStarted() {
            // The seeded system user logs in with an empty password and has ID 1.
            Assert.Equal(1, mUsers.ValidUser("system", "").ID);
            var ann = mUsers.Create("张三", "pw1", "first");
            var stored = mUsers.GetByID(ann.ID);
            // A new user gets the spell "zs" derived from the name, schema default, an empty
            // domain and plate 0. The user changing the password is internal, the context's user.
            Assert.Equal(new object[] { "张三", "zs", "default", "first", "", 0L, false, mUsers.Get("internal").ID },
                new object[] { stored.Name, stored.Spell, stored.RoleSchema, stored.Remark, stored.Domain, stored.Plate_ID, stored.Stopped, stored.PasswordChangeUser_ID });
            Assert.Equal(Md5("pw1"), stored.Password);
            Assert.Equal(ann.ID, mUsers.ValidUser("张三", "pw1").ID);
            Assert.Equal("用户名或密码不正确", Assert.Throws<ApplicationException>(() => mUsers.ValidUser("张三", "pw2")).Message);
            // A second user with the same name is refused.
            Assert.Throws<FriendlyBLErrorException>(() => mUsers.Create("张三", "x", "same name"));
            // The internal user cannot log in even after it is given a password.
            mUsers.ChangePassword_Admin(mUsers.Get("internal"), "in");
            Assert.Throws<WpfException>(() => mUsers.ValidUser("internal", "in"));

            // A wrong old password is refused; each change is kept in the history and in the operation log.
            Assert.Equal("旧密码错误", Assert.Throws<FriendlyBLErrorException>(() => mUsers.ChangePassword(stored, "pw2", "bad")).InnerException.Message);
            // The arguments are the new password, then the old one.
            mUsers.ChangePassword(stored, "pw2", "pw1");
            Assert.Equal(ann.ID, mUsers.ValidUser("张三", "pw2").ID);
            Assert.Throws<ApplicationException>(() => mUsers.ValidUser("张三", "pw1"));
            mUsers.ChangePassword_Admin(stored, "pw3");
            // The history keeps the hash of each new password: pw2 and pw3, not the first pw1 or
            // the refused change.
            Assert.Equal(new[] { Md5("pw2"), Md5("pw3") }, List<UserPasswordHistory>("User_ID", ann.ID).Select(h => h.Password));
            // The refused change is logged too, with Success false.
            Assert.Equal(new[] { "用户帐号 修改密码 False", "用户帐号 修改密码 True", "用户帐号 设置密码 True" },
                List<OperationLog>("EntityID", ann.ID).Select(l => l.Entity + " " + l.Operate + " " + l.Success));
            // The change date is set to today.
            Assert.Equal(DateTime.Today, mUsers.Get("张三").PassswordChangeDate);

            // A stopped user cannot log in; the system user cannot be stopped.
            mUsers.Stop(stored);
            // Stopping keeps the password but refuses the login, and removes the user from the
            // user-name list.
            Assert.Equal("帐号被停用", Assert.Throws<ApplicationException>(() => mUsers.ValidUser("张三", "pw3")).Message);
            Assert.DoesNotContain("张三", mUsers.GetUserNames());
            // The system user's refusal is a WpfException wrapped in a FriendlyBLErrorException.
            Assert.IsType<WpfException>(Assert.Throws<FriendlyBLErrorException>(() => mUsers.Stop(mUsers.Get("system"))).InnerException);
            mUsers.Start(stored);
            Assert.Equal(ann.ID, mUsers.ValidUser("张三", "pw3").ID);
            // The ids come back unordered here, so the test sorts them before comparing.
            Assert.Equal(new[] { 1, ann.ID }, mUsers.GetIDsByNames(new[] { "system", "张三" }).OrderBy(id => id));
            // Any unknown name fails the whole call, and the message names it.
            Assert.Equal("用户李四在系统中不存在", Assert.Throws<Exception>(() => mUsers.GetIDsByNames(new[] { "张三", "李四" })).Message);
        }

        [Fact]
        public void RightsComeFromTheUserAndHisGroupsThroughHisRoleSchema() {
            var roles = BIFactory.Create<IRoleBL>();
            var groups = BIFactory.Create<IGroupBL>();
            var bob = mUsers.Create("bob", "pw", "");
            var mob = mUsers.Create("mob", "pw", "mobile", "");
            roles.Save(mSystem, bob, Group, 1);
            // A second save replaces the first, so bob holds 2 rather than 1 or 3.
            roles.Save(mSystem, bob, Group, 2);
            roles.Save(mSystem, mob, Group, 2);
            // mob's saved 2 reads back as 0 under its mobile schema; system reads -1 and userAdmin
            // 1.
            Assert.Equal(new long[] { 2, 0, -1, 1 }, new[] { bob, mob, mUsers.Get("system"), mUsers.Get("userAdmin") }.Select(u => roles.Get(mSystem, u, Group)));
            // 报表 is no function group of System, so reading it raises.
            Assert.Throws<WpfException>(() => roles.Get(mSystem, bob, "报表"));

            var admins = new Group { Name = "管理员" };
            admins.Roles.Add(new GroupRole(0, "System", Group, 4));
            groups.Insert(admins);
            groups.AddUsers(admins.ID, new[] { mob.ID, bob.ID });
            // bob's own 2 combined with the group's 4 gives 6.
            Assert.Equal(6, roles.Get(mSystem, mUsers.Get("bob"), Group));
            admins.Name = "管理组";
            groups.Update(admins);
            var loaded = groups.Load(admins.ID);
            // Members carry their group's name, so the rename appears on both of them.
            Assert.Equal(new[] { "bob 管理组", "mob 管理组" }, loaded.Users.Select(u => u.User_Name + " " + u.Group_Name));
            loaded.Roles.Clear();
            loaded.Roles.Add(new GroupRole(0, "System", Group, 8));
            groups.SaveRoles(loaded);
            // GetPermission gives only the group part: 8 for bob, not his 2|8, and 0 for the
            // system user, who is in no group.
            Assert.Equal(new long[] { 8, 8, 0 }, new[] { bob.ID, mob.ID, 1 }.Select(id => groups.GetPermission(mSystem, id, Group)));
            Assert.Equal(8, groups.GetGroupPermission(mSystem, admins.ID, Group));
            groups.RemoveUsers(admins.ID, new[] { mob.ID });
            Assert.Equal(0, groups.GetPermission(mSystem, mob.ID, Group));

            // SaveAll replaces bob's roles. The 0 for 报表 is not kept, so GetAll has one entry, and
            // reading the group gives 1|8 = 9.
            roles.SaveAll(bob, new List<RoleBase> { new RoleBase("System", Group, 1), new RoleBase("System", "报表", 0) });
            Assert.Equal(9, roles.Get(mSystem, mUsers.Get("bob"), Group));
            Assert.Single(roles.GetAll(bob));
            // Deleting the group removes its memberships, so bob falls back to his own 1.
            groups.Delete(admins.ID);
            Assert.Null(groups.Load(admins.ID));
            Assert.Empty(List<GroupUser>("Group_ID", admins.ID, "User_ID"));
            Assert.Equal(1, roles.Get(mSystem, mUsers.Get("bob"), Group));
        }

        /// <summary>A page's saved inputs (002's InputStatesUtil, behind the saved-inputs panel): roots and children by their path.</summary>
        [Fact]
        public void SavedInputsAreKeptAsATreeByTheirPath() {
            // InputStatesUtil is read by reflection, and its public static methods are called by
            // name.
            var util = typeof(WpfHttpModule).Assembly.GetType("FendaVan.WebPluginFramework.InputStatesUtil");
            Func<string, object[], object> call = (name, args) => util.GetMethod(name, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
            const string url = "/B2/Tools/UserManage.aspx";
            var first = (InputStatesProxy)call("CreateRoot", new object[] { url, "常用", new byte[] { 1 } });
            call("CreateRoot", new object[] { url, "其它", new byte[] { 2 } });
            call("AppendChild", new object[] { first, "甲", new byte[] { 3 } });
            call("AppendChild", new object[] { first, "乙", new byte[] { 4 } });
            var tree = (IList<InputStatesProxy>)call("GetTree", new object[] { url });
            // Roots are numbered 1, 2 in creation order, and children get their parent's path plus
            // their own number. The tree lists each root followed by its children.
            Assert.Equal(new[] { "常用 1", "甲 1.1", "乙 1.2", "其它 2" }, tree.Select(n => n.Name + " " + string.Join(".", n.Path)));
        }

        [Fact]
        public void UsersJoinedToTheirGroupsAndRolesAreReadWithConditionsAndPaging() {
            var groups = BIFactory.Create<IGroupBL>();
            using (var s = Dmo.NewSession()) {
                // Plate rows so that the joined Plate_Name has something to show.
                s.Insert(new Plate { ID = 1, Name = "北区" });
                s.Insert(new Plate { ID = -1, Name = "公共" });
                s.Commit();
            }
            // Creates q1–q5 on plates 1, 1, 0, -1 and 1; q5 is stopped next.
            var q = new[] { 1, 1, 0, -1, 1 }.Select((plate, i) => {
                var user = mUsers.Create("q" + (i + 1), "pw", "");
                mUsers.SetPlate(user, plate);
                return user.ID;
            }).ToArray();
            mUsers.Stop(mUsers.GetByID(q[4]));
            var first = new Group { Name = "甲" };
            first.Roles.Add(new GroupRole(0, "System", Group, 2));
            var second = new Group { Name = "乙" };
            second.Roles.Add(new GroupRole(0, "System", "报表", 4));
            groups.Insert(first);
            groups.Insert(second);
            // 甲 holds q1, q2, q3 and q5; 乙 holds q2 and q4. Only 甲 has a role in 系统维护.
            groups.AddUsers(first.ID, new[] { q[0], q[1], q[2], q[4] });
            groups.AddUsers(second.ID, new[] { q[1], q[3] });

            var user = new JoinAlias(typeof(WpfUser));
            var member = new JoinAlias(typeof(GroupUser));
            var role = new JoinAlias(typeof(GroupRole));
            var query = new DQueryDom(user);
            // The inner join gives one row for each membership, so users in no group drop out and
            // q2 gives two rows.
            query.From.AddJoin(JoinType.Inner, new DQDmoSource(member), DQCondition.EQ(member, "User_ID", user, "ID"));
            // The left join keeps 乙's rows with no role bits, since its role is in 报表; they show
            // as "-" at 743.
            query.From.AddJoin(JoinType.Left, new DQDmoSource(role), DQCondition.And(DQCondition.EQ(role, "Group_ID", member, "Group_ID"), DQCondition.EQ(role, "RoleGroup", Group)));
            query.Columns.Add(DQSelectColumn.Field("Name", user));
            query.Columns.Add(DQSelectColumn.Field("Group_Name", member));
            query.Columns.Add(DQSelectColumn.Field("RoleBits", role));
            query.Columns.Add(DQSelectColumn.Field("Plate_Name", user));
            query.Where.Conditions.Add(DQCondition.Like(user, "Name", "q"));
            // Removes q5's row.
            query.Where.Conditions.Add(DQCondition.EQ(user, "Stopped", false));
            // Adds the limit for plate 1 on the user alias.
            PlateManager.AddPlateLimit(query, 1, user);
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create(user, "Name", true));
            // Name descending, then group name; 乙 sorts before 甲, so q2乙 comes before q2甲.
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create(member, "Group_Name"));
            query.Range = new SelectRange(1, 3);
            var rows = new List<string>();
            using (var s = Dmo.NewSession())
            using (var reader = s.ExecuteReader(query)) {
                while (reader.Read()) {
                    // A null column is shown as "-".
                    rows.Add(string.Join(" ", Enumerable.Range(0, reader.FieldCount).Select(i => reader[i] ?? "-")));
                }
            }
            Assert.Equal(new[] { "q2 乙 - 北区", "q2 甲 2 北区", "q1 甲 2 北区" }, rows);
        }
    }
}
