/*
 * xUnit tests that run B3Frameworks' business logic inside the MainSystem site that WebApp hosts.
 * B3Site, shared by the class, starts the site, logs in and keeps the EasyAuth ticket. Most facts
 * open with RanInSite: in the test process it sends the fact's name through BehindLicence to the
 * static Run inside the site, which builds the class with the private ticket constructor
 * (logged-in context, a new division, its manager's scope) and invokes that method there by
 * reflection, where mSite is null so the body runs. The rest call private cases through InSite and
 * check their results in the test process over Rest.aspx or downloads.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using FendaVan.WebPluginFramework.BIPlugins;
using FendaVan.WebPluginFramework.DataPatches;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.Ert;
using Forks.Utils;
using Forks.Utils.Configuration;
using Quasalia.Tests.MainSystem;
using Quasalia.TestHost;
using QUASALIA.B3Frameworks;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.BO.NamedValueTemplate;
using QUASALIA.B3Frameworks.CacheTables;
using QUASALIA.B3Frameworks.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Quasalia.Tests.B3Frameworks {

    /// <summary>The MainSystem site of the test-support host behind the licence (started once for the class), its user logged in.</summary>
    public sealed class B3Site : IDisposable {
        /// <summary>
        /// The site is started as the field is set, before the constructor logs in.
        /// </summary>
        public readonly WebApp App = MainSystemHostTests.Start(true);
        public readonly string Ticket;

        public B3Site() {
            var login = MainSystemHostTests.LogIn(App, "secret");
            // A successful login answers with a redirect, 302.
            Assert.Equal(302, login.Status);
            // The ticket is the first Set-Cookie value up to ';' without its "EasyAuth=" prefix:
            // "EasyAuth=abc; path=/" gives "abc".
            Ticket = login.Headers["Set-Cookie"].Split(';')[0].Substring("EasyAuth=".Length);
        }

        public void Dispose() {
            App.Dispose();
        }
    }

    /// <summary>
    /// B3Frameworks as the site's real start loads it, its BLs through BIFactory proxies with the BI plugins, its RPCs over
    /// Rest.aspx. The cases run inside the site as the logged-in user, the manager of a new division of his own.
    /// </summary>
    public sealed partial class B3FrameworksBLTests : IClassFixture<B3Site>, IDisposable {

        /// <summary>
        /// Counts the divisions made in this domain; each in-site construction takes the next
        /// number, so names and codes such as "D3" or "E3" differ between cases.
        /// </summary>
        private static int mDivisions;
        /// <summary>
        /// Set only by the public constructor that xUnit calls; null in the instances built inside
        /// the site, which is how RanInSite knows where it runs.
        /// </summary>
        private readonly B3Site mSite;
        private readonly IUserBL mUsers;
        private readonly DomainUser mManager;
        private readonly SpecialDomainUserBLScope mScope;

        /// <summary>
        /// In the test process only the fixture is kept: no context, division or scope is made
        /// here.
        /// </summary>
        public B3FrameworksBLTests(B3Site site) {
            mSite = site;
        }

        /// <summary>The context that the site's HTTP module gives a request with the user's EasyAuth cookie (its user from MainSystem's sessions).</summary>
        private sealed class LoggedIn : BLContextBase, IBLContext {
            public WpfUser User { get; set; }
        }

        private B3FrameworksBLTests(string ticket) {
            WpfUser user;
            // The ticket must name a live session of the site; the user it resolves to becomes the
            // BL context's user.
            Assert.True(Quasalia.MainSystem.Global.EasyAuth.TryGet(ticket, out user));
            // The context is set before any BIFactory call, so the proxies below act as this user.
            BLContext.Current = new LoggedIn { User = user };
            mUsers = BIFactory.Create<IUserBL>();
            // The counter is raised before both uses, so name and code share one number.
            var domain = new Domain { Name = "分厂" + ++mDivisions, Code = "D" + mDivisions };
            BIFactory.Create<IDomainBL>().Insert(domain);
            // The domain is inserted first so that it has an ID for the manager to be added to.
            BIFactory.Create<IDomainBL>().AddManager(domain, BLContext.User.ID);
            mManager = BIFactory.Create<IDomainUserBL>().LoadByUser(domain.ID, BLContext.User.ID);
            // Later BL calls of the case run as the manager's domain user until Dispose ends the
            // scope.
            mScope = new SpecialDomainUserBLScope(mManager.ID);
        }

        public void Dispose() {
            // The scope is ended before the context is cleared, and both are undone because the
            // site's calls share one thread that keeps what a case leaves on it; mScope is null in
            // test-process instances.
            mScope?.Dispose();
            BLContext.Current = null;
        }

        /// <summary>Runs the named case of this class inside the site (see the private constructor); returns its result.</summary>
        private object InSite(string test) {
            // Run is passed as a delegate with the ticket and the case's name; its result (null,
            // long[], string[], Guid) crosses back to the test process.
            return mSite.App.BehindLicence((Func<string, string, object>)Run, mSite.Ticket, test);
        }

        private static object Run(string ticket, string test) {
            // The in-site instance is disposed after the case, whether it returns or throws.
            using (var inSite = new B3FrameworksBLTests(ticket)) {
                // NonPublic lets private cases such as AMessageAndTwoAvatars be invoked; their
                // exceptions arrive wrapped, and AppHost.Run unwraps them.
                return typeof(B3FrameworksBLTests).GetMethod(test, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(inSite, null);
            }
        }

        /// <summary>In the test process, runs the calling case inside the site and says so; there it says no.</summary>
        private bool RanInSite([CallerMemberName] string test = null) {
            // CallerMemberName fills test with the calling fact's name; a failure inside the site
            // comes back as an exception that fails the fact here.
            if (mSite == null) return false;
            InSite(test);
            return true;
        }

        private static T Insert<TBL, T>(T dmo) where TBL : IBaseInfoBL<T> where T : BaseInfo {
            var bl = BIFactory.Create<TBL>();
            // InitNewDmo lets the BL prepare the new object before Insert stores it.
            bl.InitNewDmo(dmo);
            bl.Insert(dmo);
            // The same object is returned, so callers read what Insert set on it, such as its ID.
            return dmo;
        }

        /// <summary>The message of the BL's own exception, inside the one FriendlyBLErrorPlugin wraps it in.</summary>
        private static string Error(Action action) {
            var e = Assert.ThrowsAny<Exception>(action);
            // Only one level is unwrapped, and only when the outer exception is a
            // FriendlyBLErrorException; any other exception gives its own message.
            return (e is FriendlyBLErrorException ? e.InnerException : e).Message;
        }

        private static int Count<T>(string field, object value) {
            var query = new DmoQuery(typeof(T));
            // Counts the stored rows of T whose field equals the value, through a fresh session
            // rather than a BL.
            query.Where.Conditions.Add(DQCondition.EQ(field, value));
            using (var session = Dmo.NewSession()) {
                return session.ExecuteList(query).Count;
            }
        }

        [Fact]
        public void DivisionUsersEmployeesAndStoresAreKeptPerDivision() {
            if (RanInSite()) return;
            // The logged-in user, now his division's manager, is "tester".
            Assert.Equal("tester", mManager.User_Name);
            var domainUsers = BIFactory.Create<IDomainUserBL>();
            domainUsers.CreateDomainUser("clerk" + mDivisions, "pw", "default", null);
            // The clerk's domain user is found in the manager's division, which the clerk joined
            // without naming it.
            var clerk = domainUsers.LoadByUser(mManager.Domain_ID.Value, mUsers.Get("clerk" + mDivisions).ID);
            Assert.Equal(new object[] { "clerk" + mDivisions, mManager.Domain_ID }, new object[] { clerk.User_Name, clerk.Domain_ID });
            // Adding the same user to the division a second time is refused.
            Assert.Equal("当前用户已经是此板块的用户", Error(() => domainUsers.AddSelectedUser(clerk.User_ID)));

            var employees = BIFactory.Create<IEmployeeBL>();
            var employee = Insert<IEmployeeBL, Employee>(new Employee { Name = "张三", Code = "E" + mDivisions });
            employee.Name = "张三丰";
            employees.Update(employee);
            var stored = employees.Load(employee.ID);
            // After one Update the row version is 1, and the employee belongs to the manager's
            // division though Domain_ID was never set on it.
            Assert.Equal(new object[] { "张三丰", mManager.Domain_ID, 1 }, new object[] { stored.Name, stored.Domain_ID, stored.RowVersion });
            // A second employee with the same code in the division is refused.
            Assert.Equal("已存在相同的编号", Error(() => Insert<IEmployeeBL, Employee>(new Employee { Name = "李四", Code = "E" + mDivisions })));

            var stores = BIFactory.Create<IStoreBL>();
            var store = new Store { Name = "冷库", Code = "S" + mDivisions };
            store.CargoSpaces.Add(new CargoSpace { Name = "A1" });
            Insert<IStoreBL, Store>(store);
            store = stores.Load(store.ID);
            store.CargoSpaces.Add(new CargoSpace { Name = "A2" });
            stores.Update(store);
            // Spaces added on insert and on update are both stored; names are sorted so load order
            // does not matter.
            Assert.Equal(new[] { "A1", "A2" }, stores.Load(store.ID).CargoSpaces.Select(c => c.Name).OrderBy(n => n));
            store.CargoSpaces.RemoveAt(0);
            // Removing a cargo space through an update of its store is refused.
            Assert.Equal("仓库中不可删除货位", Error(() => stores.Update(store)));
        }

        /// <summary>A new employee of the department with his user (role schema employee) in the division.</summary>
        private string NewStaff(Department department, string name = null) {
            // Without a name, "u" plus eight hex digits of a new Guid, e.g. "u3f2a9c1b", serves as
            // the employee's name, code and user name.
            name = name ?? "u" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var employee = Insert<IEmployeeBL, Employee>(new Employee { Name = name, Code = name, Department_ID = department.ID });
            // The user's password is always "pw".
            BIFactory.Create<IEmployeeBL>().ActivateUser(employee, name, "pw");
            return name;
        }

        private long DomainUserID(string name) {
            // The user's domain user within the manager's division.
            return BIFactory.Create<IDomainUserBL>().LoadByUser(mManager.Domain_ID.Value, mUsers.Get(name).ID).ID;
        }

        /// <summary>A notice of the department to the group, made by the user.</summary>
        private static Notice NewNotice(INoticeBL notices, string user, Department department, DomainUserGroup group, string title = "放假通知", string text = "明天放假") {
            // The notice is made as that user, so he is its creator.
            using (new SpecialDomainUserBLScope(user)) {
                var notice = new Notice { Title = title, Text = text };
                notices.InitNewDmo(notice);
                // Department and group are set after InitNewDmo, so these are the values inserted
                // whatever it prepared.
                notice.Department_ID = department.ID;
                notice.DomainGroups.Add(new Notice_DomainUserGroup { DomainUserGroup_ID = group.ID });
                notices.Insert(notice);
                return notice;
            }
        }

        private static void SetConfig(string name, object value) {
            new B3FrameworksConfig();
            // The entry's key is the config's full type name, a dot and the name, e.g.
            // "QUASALIA.B3Frameworks.B3FrameworksConfig.EnableBillCode".
            ConfigurationCenter.Default[typeof(B3FrameworksConfig).FullName + "." + name].Value = value;
        }

        [Fact]
        public void BillsAreNumberedCheckedFinishedAndVoided() {
            if (RanInSite()) return;
            SetConfig("EnableBillCode", true);
            // With this rule the codes are the date and a three-digit number: on 20240105 the
            // first two bills get 20240105001 and 20240105002.
            SetConfig("BillCodeRole", "yyyyMMddD3");
            var notices = BIFactory.Create<INoticeBL>();
            var department = Insert<IDepartmentBL, Department>(new Department { Name = "办公室", Code = "O" + mDivisions });
            var writer = NewStaff(department);
            var reader = NewStaff(department);
            var group = Insert<IDomainUserGroupBL, DomainUserGroup>(new DomainUserGroup { Name = "全体", RoleSchema = "employee" });
            // Only the reader is added to the group; the writer is not in it.
            BIFactory.Create<IDomainUserGroupBL>().AddUsers(group.ID, new[] { DomainUserID(reader) });
            var notice = NewNotice(notices, writer, department, group);
            var other = NewNotice(notices, writer, department, group);
            var today = BLContext.Today.ToString("yyyyMMdd");
            Assert.Equal(new[] { today + "001", today + "002" }, new[] { notices.Load(notice.ID).Code, notices.Load(other.ID).Code });
            Assert.Equal(单据状态.未审核, notice.BillState);

            // Checking tells the users of the notice's groups; a checked bill is finished, a new one voided.
            notices.Check(notice);
            // Checking makes exactly one Notice_Message for the notice.
            Assert.Equal(new object[] { 单据状态.已审核, 1 }, new object[] { notices.Load(notice.ID).BillState, Count<Notice_Message>("Notice_ID", notice.ID) });
            // The reader, the group's only user, gets one message.
            Assert.Equal(1, Count<Notice_Message>("User_ID", mUsers.Get(reader).ID));
            Assert.Equal("当前单据的状态为已审核,不能被删除", Error(() => notices.Delete(notice)));
            notices.Finish(notice);
            Assert.Equal(单据状态.已完毕, notices.Load(notice.ID).BillState);
            // A finished bill can no longer be voided; StartsWith because the message goes on
            // after its opening.
            Assert.StartsWith("当前单据状态不是未审核", Error(() => notices.Nullify(notice)));
            notices.Nullify(other);
            // The voided bill was never checked, so it has no messages.
            Assert.Equal(new object[] { 单据状态.已作废, 0 }, new object[] { notices.Load(other.ID).BillState, Count<Notice_Message>("Notice_ID", other.ID) });
            // A voided bill cannot be checked.
            Assert.StartsWith("当前单据状态不是未审核", Error(() => notices.Check(other)));
        }

        private static int Unread(string user) {
            using (new SpecialDomainUserBLScope(user)) {
                // Unread messages as that user sees them.
                return BIFactory.Create<IUserMessageBL>().GetUnReadMessageCount();
            }
        }

        /// <summary>The department's work flow of notices, made and checked by the writer: one step, approved by the approver.</summary>
        private DepartmentWorkFlow_Detail NoticeWorkFlow(Department department, string writer, string approver) {
            var step = new DepartmentWorkFlow_Detail { Name = "主管审批" };
            // The approver is the step's only user.
            step.Users.Add(new DepartmentWorkFlow_User { User_ID = mUsers.Get(approver).ID });
            using (new SpecialDomainUserBLScope(writer)) {
                var flows = BIFactory.Create<IDepartmentWorkFlowBL>();
                var flow = new DepartmentWorkFlow { Name = "通知审批" };
                flows.InitNewDmo(flow);
                flow.Department_ID = department.ID;
                flow.Details.Add(step);
                // The bill type ties the flow to notices through the Notice type's ID.
                flow.BillTypes.Add(new DepartmentWorkFlow_BillType { BillType = DmoTypeIDAttribute.GetID(typeof(Notice)) });
                flows.Insert(flow);
                // The flow is checked as the writer after it is inserted.
                flows.Check(flow);
            }
            // The step is returned so the caller can compare a notice's current step with its ID.
            return step;
        }

        [Fact]
        public void ANoticeGoesThroughItsDepartmentsWorkFlow() {
            if (RanInSite()) return;
            var notices = BIFactory.Create<INoticeBL>();
            var department = Insert<IDepartmentBL, Department>(new Department { Name = "仓储部", Code = "W" + mDivisions });
            var writer = NewStaff(department);
            var approver = NewStaff(department);
            var group = Insert<IDomainUserGroupBL, DomainUserGroup>(new DomainUserGroup { Name = "仓储", RoleSchema = "employee" });
            var step = NoticeWorkFlow(department, writer, approver);

            // Saved in the department, the notice takes its work flow; entering it makes a to-do for the approver.
            var notice = NewNotice(notices, writer, department, group);
            // Inserting the notice in the department already gave it the department's flow.
            Assert.NotNull(notice.DepartmentWorkFlow_ID);
            using (new SpecialDomainUserBLScope(writer)) {
                notices.EnterWorkFlow(notice);
                // A notice already in its flow cannot enter it again.
                Assert.Equal("当前单据已提交到工作流", Error(() => notices.EnterWorkFlow(notice)));
            }
            var stored = notices.Load(notice.ID);
            Assert.Equal(new object[] { step.ID, "主管审批", mUsers.Get(writer).ID, 单据状态.未审核 },
                new object[] { stored.DepartmentWorkFlow_Detail_ID, stored.DepartmentWorkFlow_Detail_Name, stored.WorkFlowSubmitUser_ID, stored.BillState });
            // Entering the flow leaves one unread message for the approver and one for the writer.
            Assert.Equal(new[] { 1, 1 }, new[] { Unread(approver), Unread(writer) });

            // The approver's step ends the flow: the notice is checked and the to-do is gone.
            using (new SpecialDomainUserBLScope(approver)) {
                // Forwarding to -1, the flow's end state, ends the flow at this step.
                notices.Forward(notice, -1);
            }
            stored = notices.Load(notice.ID);
            // After the flow ends the step ID is -1, the notice is checked, the approver is its
            // last flow user and a finish time is set.
            Assert.Equal(new object[] { -1L, 单据状态.已审核, mUsers.Get(approver).ID, true },
                new object[] { stored.DepartmentWorkFlow_Detail_ID, stored.BillState, stored.LastWorkFlowUser_ID, stored.WorkFlowFinishTime.HasValue });
            Assert.Equal(new[] { 0, 0 }, new[] { Unread(approver), Unread(writer) });
        }

        [Fact]
        public void MessagesAreReadAndCleanedByWhatTheyDependOn() {
            if (RanInSite()) return;
            var reader = NewStaff(Insert<IDepartmentBL, Department>(new Department { Name = "财务部", Code = "F" + mDivisions }));
            var readerID = mUsers.Get(reader).ID;
            var messages = BIFactory.Create<IUserMessageBL>();
            // The first message depends on a key unique to the division; the second depends on
            // nothing.
            messages.Insert(mUsers.Get("system").ID, new[] { readerID }, new CommonUserMessage { Text = "请对账", DependOn = "对账" + mDivisions });
            messages.Insert(mUsers.Get("system").ID, new[] { readerID }, new CommonUserMessage { Text = "请盘点" });
            Assert.Equal(2, Unread(reader));
            var query = new DmoQuery(typeof(UserMessage));
            query.Where.Conditions.Add(DQCondition.EQ("ReceivingUser_ID", readerID));
            // Ordered by ID, so ids[0] is the first message inserted and ids[1] the second.
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));
            long[] ids;
            using (var session = Dmo.NewSession()) {
                ids = session.ExecuteList(query).Cast<UserMessage>().Select(m => m.ID).ToArray();
            }
            // Loaded as the manager, the reader's message gives null.
            Assert.Null(messages.Load(ids[1]));
            using (new SpecialDomainUserBLScope(reader)) {
                var mine = BIFactory.Create<IUserMessageBL>();
                // Reading the second message as the reader leaves one unread.
                mine.Read(new[] { ids[1] });
                Assert.Equal(1, mine.GetUnReadMessageCount());
                // The body's Overview holds the message's text.
                Assert.Equal("请盘点", mine.LoadMessageBody(mine.Load(ids[1]).UserMessageBody_ID).Overview);
            }
            // Cleaning by the key removes the first message only.
            messages.CleanByDependOn("对账" + mDivisions);
            // The reader has no unread message and one message left, the one he read.
            Assert.Equal(new[] { 0, 1 }, new[] { Unread(reader), Count<UserMessage>("ReceivingUser_ID", readerID) });
        }

        private string Rest(string method, string args = "") {
            // Rest("X/Y", "1") posts {"id":1,"method":"/MainSystem/X/Y","params":[1]}.
            var json = "{\"id\":1,\"method\":\"/MainSystem/" + method + "\",\"params\":[" + args + "]}";
            // Sent from the test process with the cookies of earlier responses, so the RPC runs as
            // the logged-in user.
            return mSite.App.Send(new HostRequest("POST", "/B2/Rest.aspx") { Body = Encoding.UTF8.GetBytes(json) }).Text;
        }

        /// <summary>Its RPCs over Rest.aspx at their entry paths (ErtPath too), as the logged-in user.</summary>
        [Fact]
        public void ItsRpcsAnswerOverRestAspxAndAvatarsAreStoredAsAttachments() {
            // Before the in-site case the user has no unread message and no avatar.
            Assert.Equal("{\"id\":1,\"result\":0}", Rest("B3Frameworks/Rpcs/UserMessageRpc/GetUnReadMessageCount"));
            Assert.Equal("{\"id\":1,\"result\":null}", Rest("MainSystemUnitedRpc/GetAvatarURL"));
            var avatar = InSite(nameof(AMessageAndTwoAvatars));
            // The message made in the site is now the one unread message.
            Assert.Equal("{\"id\":1,\"result\":1}", Rest("B3Frameworks/Rpcs/UserMessageRpc/GetUnReadMessageCount"));
            // The avatar URL names the second upload, the one the site kept.
            Assert.Equal("{\"id\":1,\"result\":\"Tools/ViewAttachment.aspx?ID=" + avatar + "\"}", Rest("MainSystemUnitedRpc/GetAvatarURL"));
            Assert.Equal("{\"id\":1,\"result\":null}", Rest("B3Frameworks/Rpcs/DesktopRpc/AddIcon", "\"m1\",\"首页\""));
            // The same menu cannot be added to the desktop twice.
            Assert.Contains("此菜单已经添加到桌面", Rest("B3Frameworks/Rpcs/DesktopRpc/AddIcon", "\"m1\",\"首页\""));
            Rest("B3Frameworks/Rpcs/DesktopRpc/RemoveIcon", "\"m1\"");
            // After RemoveIcon the menu can be added again.
            Assert.Equal("{\"id\":1,\"result\":null}", Rest("B3Frameworks/Rpcs/DesktopRpc/AddIcon", "\"m1\",\"首页\""));
        }

        /// <summary>In the site: a message to the user and his avatar uploaded twice; the second stays.</summary>
        private Guid AMessageAndTwoAvatars() {
            // The message goes from the system user to the logged-in user himself.
            BIFactory.Create<IUserMessageBL>().Insert(mUsers.Get("system").ID, new[] { BLContext.User.ID }, new CommonUserMessage { Text = "请检验" });
            var avatars = BIFactory.Create<IUserAvatarBL>();
            var first = new Attachment { ContentType = "image/png", Data = new byte[] { 1, 2 }, Size = 2 };
            avatars.Upload(first);
            var second = new Attachment { ContentType = "image/png", Data = new byte[] { 3 }, Size = 1 };
            avatars.Upload(second);
            var attachments = BIFactory.Create<IDmoAttachmentBL>();
            Assert.Equal(new byte[] { 3 }, attachments.LoadAttachment(second.ID).Data);
            // The second upload replaces the first: its attachment no longer loads.
            Assert.Null(attachments.LoadAttachment(first.ID));
            return second.ID;
        }

        /// <summary>Hippo's notice list and view over Rest.aspx: the notices sent to the logged-in user, his group's.</summary>
        [Fact]
        public void HippoListsAndShowsTheUsersNotices() {
            // The ids of three checked notices: two to a group with the user, the last to one
            // without him.
            var ids = (long[])InSite(nameof(TwoNoticesToTheUser));
            var list = JObject.Parse(Rest("B3Frameworks/Hippo/HippoRpc/QueryMyNotice", "{\"Start\":0,\"Count\":10,\"QueryObject\":{\"Read\":false}}"))["result"];
            // Of the three, only the two of the user's group are listed as unread.
            Assert.Equal(2, (int)list["Count"]);
            Assert.Equal(new[] { "ID", "Title", "Read", "CreateTime", "CreateUser_Name", "CheckTime", "CheckUser_Name" }, list["Data"]["Columns"].Select(c => (string)c["Name"]));
            // Rows come in the order the notices were made, each with ID, title and read flag
            // first.
            Assert.Equal(new[] { ids[0] + "|放假通知|False", ids[1] + "|停电通知|False" }, list["Data"]["Rows"].Select(r => r[0] + "|" + r[1] + "|" + r[2]));
            var view = JObject.Parse(Rest("B3Frameworks/Hippo/HippoRpc/ViewMyNotice",
                "\"Load\",{\"MainObject\":{\"__type\":\"/MainSystem/B3Frameworks/BO/Notice\",\"ID\":" + ids[1] + "}}"))["result"]["MainObject"];
            Assert.Equal(new object[] { "停电通知", "明天停电" }, new object[] { (string)view["Title"], (string)view["Text"] });
            // The notice of the other group is refused, though it exists.
            Assert.Contains("通知不存在或您不是该通知的接收人", Rest("B3Frameworks/Hippo/HippoRpc/ViewMyNotice",
                "\"Load\",{\"MainObject\":{\"__type\":\"/MainSystem/B3Frameworks/BO/Notice\",\"ID\":" + ids[2] + "}}"));
        }

        /// <summary>In the site: two checked notices to a group with the user, one to a group without him.</summary>
        private long[] TwoNoticesToTheUser() {
            var notices = BIFactory.Create<INoticeBL>();
            var department = Insert<IDepartmentBL, Department>(new Department { Name = "行政部", Code = "A" + mDivisions });
            var writer = NewStaff(department);
            // The manager's domain user is the only member put into this group.
            var mine = Insert<IDomainUserGroupBL, DomainUserGroup>(new DomainUserGroup { Name = "管理", RoleSchema = "default" });
            BIFactory.Create<IDomainUserGroupBL>().AddUsers(mine.ID, new[] { mManager.ID });
            var others = Insert<IDomainUserGroupBL, DomainUserGroup>(new DomainUserGroup { Name = "其他", RoleSchema = "employee" });
            return new[] { Tuple.Create("放假通知", "明天放假", mine), Tuple.Create("停电通知", "明天停电", mine), Tuple.Create("盘点通知", "明天盘点", others) }.Select(n => {
                var notice = NewNotice(notices, writer, department, n.Item3, n.Item1, n.Item2);
                // Each notice is checked, which is what tells the users of its group.
                notices.Check(notice);
                return notice.ID;
            }).ToArray();
        }

        /// <summary>Exports made in the site (employees' archive, a query as CSV and as Excel, a sheet, a query's result), downloaded through ExportDownload.aspx.</summary>
        [Fact]
        public void ExportsAreDownloadedAndReadBack() {
            // Slot 0 holds the refused file name's message, slots 1 to 5 the five links and slot 6
            // the site's division number.
            var made = (string[])InSite(nameof(FiveExports));
            Assert.Equal("员工.txt没有用xls和xlsx作为扩展名", made[0]);
            // The codes are rebuilt from the site's number, since the test process's counter stays
            // at 0.
            var x = "X" + made[6];
            var y = "Y" + made[6];
            // Everything from ExportDownload.aspx on is fetched relative to the application, e.g.
            // "…/B2/ExportDownload.aspx?k=1" becomes "/B2/ExportDownload.aspx?k=1".
            Func<string, HostResponse> download = url => mSite.App.Get(url.Substring(url.IndexOf("ExportDownload.aspx")));

            var archive = download(made[1]);
            // The file name is checked URL-escaped and without regard to case, as the header
            // carries it.
            Assert.Contains(Uri.EscapeDataString("员工档案导出.xlsx"), archive.Headers["Content-Disposition"], StringComparison.OrdinalIgnoreCase);
            var rows = Sheet(archive.Body);
            Assert.Equal(new[] { "名称", "编号" }, rows[0].Take(2));
            // The archive's rows are matched by content with Contains, not by position.
            Assert.Contains(new[] { "张三", x, "销售部" }, rows.Select(r => r.Take(3).ToArray()));
            Assert.Contains(new[] { "李,四", y, "销售部" }, rows.Select(r => r.Take(3).ToArray()));

            // The byte order mark is removed and the text split on CRLF, with empty lines dropped.
            var csv = Encoding.UTF8.GetString(download(made[2]).Body).TrimStart('\uFEFF').Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // The name containing a comma is quoted, the birth date reads "1990-5-1", and a
            // missing date leaves the last field empty.
            Assert.Equal(new[] { "名称,编号,出生日期", "张三," + x + ",1990-5-1", "\"李,四\"," + y + "," }, csv);
            // Sum column 2 adds a last row with only the sum: 3 + 5 = 8.
            Assert.Equal(new[] { new[] { "名称", "编号", "工龄" }, new[] { "张三", x, "3" }, new[] { "李,四", y, "5" }, new[] { "", "", "8" } },
                Sheet(download(made[3]).Body));
            Assert.Equal(new[] { new[] { "品名", "重量" }, new[] { "猪肉", "12.5" } }, Sheet(download(made[4]).Body));
            // Slot 5 is the query's own two columns, exported from a filled table.
            Assert.Equal(new[] { new[] { "名称", "编号" }, new[] { "张三", x }, new[] { "李,四", y } }, Sheet(download(made[5]).Body));
        }

        /// <summary>The rows of the first sheet of a workbook, each cell as its text.</summary>
        private static string[][] Sheet(byte[] workbook) {
            using (var document = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(new System.IO.MemoryStream(workbook), false)) {
                var part = document.WorkbookPart;
                // Null when the workbook has no shared strings; it is only indexed for cells typed
                // SharedString.
                var shared = part.SharedStringTablePart == null ? null : part.SharedStringTablePart.SharedStringTable.Elements<DocumentFormat.OpenXml.Spreadsheet.SharedStringItem>().ToList();
                return part.WorksheetParts.First().Worksheet.Descendants<DocumentFormat.OpenXml.Spreadsheet.Row>().Select(row => {
                    var cells = new System.Collections.Generic.SortedDictionary<int, string>();
                    foreach (var cell in row.Elements<DocumentFormat.OpenXml.Spreadsheet.Cell>()) {
                        // Column letters become a zero-based index: "AB12" gives (1 × 26 + 2) − 1
                        // = 27.
                        var column = cell.CellReference.Value.TakeWhile(char.IsLetter).Aggregate(0, (n, c) => n * 26 + c - 'A' + 1) - 1;
                        // The text comes from an inline string, else from the shared string at the
                        // cell's index, else from its value, else "".
                        cells[column] = cell.InlineString != null ? cell.InlineString.InnerText
                            : cell.DataType != null && cell.DataType.Value == DocumentFormat.OpenXml.Spreadsheet.CellValues.SharedString ? shared[int.Parse(cell.CellValue.Text)].InnerText
                            : cell.CellValue == null ? "" : cell.CellValue.Text;
                    }
                    // Missing cells are filled with "": cells at 0 and 2 give ["x", "", "z"]; a
                    // row with no cells gives an empty array.
                    return Enumerable.Range(0, cells.Count == 0 ? 0 : cells.Keys.Max() + 1).Select(i => cells.ContainsKey(i) ? cells[i] : "").ToArray();
                }).ToArray();
            }
        }

        /// <summary>In the site: two employees; a mistaken file name's message, the download links of five exports, the division's number.</summary>
        private string[] FiveExports() {
            var department = Insert<IDepartmentBL, Department>(new Department { Name = "销售部", Code = "S" + mDivisions });
            Insert<IEmployeeBL, Employee>(new Employee { Name = "张三", Code = "X" + mDivisions, Department_ID = department.ID, DateOfBirth = new DateTime(1990, 5, 1) });
            Insert<IEmployeeBL, Employee>(new Employee { Name = "李,四", Code = "Y" + mDivisions, Department_ID = department.ID });
            var query = new DQueryDom(new JoinAlias(typeof(Employee)));
            query.Columns.Add(DQSelectColumn.Field("Name"));
            query.Columns.Add(DQSelectColumn.Field("Code"));
            query.Where.Conditions.Add(DQCondition.EQ("Department_ID", department.ID));
            query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));
            var excel = new FendaVan.WebPluginFramework.Controls.ExcelExporter();
            // Exporting to a name without an xls or xlsx extension throws; its message fills slot
            // 0.
            var error = Assert.ThrowsAny<Exception>(() => excel.Export(new Forks.EnterpriseServices.DataForm.LoadArguments(query), "员工.txt")).Message;

            var links = new System.Collections.Generic.List<string> { error };
            var archive = new FendaVan.WebPluginFramework.Controls.Exporter();
            new QUASALIA.B3Frameworks.DataExport.EmployeeDataExport().Export(archive);
            // Each link entry joins the exporter's ErrMessage and Url.
            links.Add(archive.ErrMessage + archive.Url);

            var csv = new FendaVan.WebPluginFramework.Controls.CsvExporter();
            // Clones keep the base query at two columns for the later exports.
            var withBirth = query.Clone();
            withBirth.Columns.Add(DQSelectColumn.Field("DateOfBirth"));
            csv.Export("员工.csv", withBirth);
            links.Add(csv.ErrMessage + csv.Url);

            var withYears = query.Clone();
            // The computed third column gives 3 for codes starting with X and 5 for all others.
            withYears.Columns.Add(DQSelectColumn.Create(DQExpression.Snippet<int>("CASE WHEN Code LIKE 'X%' THEN 3 ELSE 5 END"), "工龄"));
            var args = new Forks.EnterpriseServices.DataForm.LoadArguments(withYears);
            // Sums the third column, index 2.
            args.SumColumns.Add(2);
            excel.Export(args, "员工.xls");
            links.Add(excel.ErrMessage + excel.Url);

            var sheet = new Forks.EnterpriseServices.Calc.Sheet { Cols = 2, Rows = 2 };
            // The indexer takes column then row, so row 0 holds the two headings.
            sheet[0, 0].Value = "品名";
            sheet[1, 0].Value = "重量";
            sheet[0, 1].Value = "猪肉";
            sheet[1, 1].Value = 12.5m;
            excel.Export(sheet, "重量.xlsx");
            links.Add(excel.ErrMessage + excel.Url);

            var table = new Forks.EnterpriseServices.DataForm.DFDataAdapter(new Forks.EnterpriseServices.DataForm.LoadArguments(query)).Fill();
            // The filled table is exported through the archive exporter, its row count given with
            // its rows and columns.
            archive.Export(new FendaVan.WebPluginFramework.Exports.QueryResultExcelExporter("员工.xls", new FendaVan.WebControls2.DFGrids.QueryResult(table.Rows.Count, table.Rows, table.Columns)));
            links.Add(archive.ErrMessage + archive.Url);
            // The site's own division number, from which the test process rebuilds the codes.
            links.Add(mDivisions.ToString());
            return links.ToArray();
        }

        /// <summary>A bill report's list of an XML query (the months of a year's week setting), its sum and the sum in words.</summary>
        [Fact]
        public void ABillReportListsItsQueryWithTheSumInWords() {
            if (RanInSite()) return;
            var weeks = BIFactory.Create<IWeekSettingBL>();
            var year = new WeekSetting();
            weeks.InitNewDmo(year);
            year.Year = 2030;
            // The template's query filters on this year's setting, passed as its "setting"
            // parameter.
            weeks.Insert(year);
            var template = new FendaVan.WebControls2.BillReports.TemplateBillReport();
            template.ParseTemplate(new System.IO.MemoryStream(Encoding.UTF8.GetBytes(@"<BillReport xmlns='urn:BillReport' version='1'><Bands>
  <DQueryListBand enablePaging='false' amountInWordsColIndex='1'>
    <DQuery sumColumns='1'>
      <Select xmlns='urn:XDQuery' from='QUASALIA.B3Frameworks.BO.WeekSetting_Month, QUASALIA.B3Frameworks'>
        <Column field='Name' /><Column field='Month' /><Where><EQ field='WeekSetting_ID' param='setting' /></Where><OrderBy field='Month' />
      </Select>
    </DQuery>
  </DQueryListBand></Bands></BillReport>")), new System.Collections.Generic.Dictionary<string, object> { { "setting", year.ID } });
            foreach (System.Web.UI.Control report in template.Controls) report.FindControl("created");
            var html = new System.IO.StringWriter();
            template.RenderControl(new System.Web.UI.HtmlTextWriter(html));
            // The text of each cell that holds no markup, in document order.
            var cells = System.Text.RegularExpressions.Regex.Matches(html.ToString(), @"<td[^>]*>([^<]*)</td>").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToList();
            // The month rows come first in Month order.
            Assert.Equal(new[] { "2030年1月", "1", "2030年2月", "2" }, cells.Skip(cells.IndexOf("2030年1月")).Take(4));
            // The sum of months 1 to 12 is 78, followed by its label and the amount in words.
            Assert.Equal(new[] { "78", "金额（大写）", "柒拾捌元整" }, cells.Skip(cells.IndexOf("78")).Where(c => c.Length > 0).Take(3));
        }

        /// <summary>The shipped descriptors of the MainSystem site, as its start loaded them.</summary>
        [Fact]
        public void ThePluginIsOneOfMainSystemsAndRegistersWhatItsCodeUses() {
            if (RanInSite()) return;
            // The plugins come out in dependency order.
            Assert.Equal(new[] { "System", "B3Frameworks", "MainSystem" }, PluginManager.Current.SortByDependency().Select(p => p.Name));
            Assert.Equal("MainSystem", PluginManager.Current.SystemName);
            // Each role name is resolved to its bit mask within B3Frameworks.
            Assert.Equal(new long[] { 1, 2, 1, 1 }, new[] { "系统维护.所有板块授权", "系统维护.系统参数", "权限树.所有权限", "员工.访问" }
                .Select(role => PluginManager.Current.ResolveRole("B3Frameworks." + role).BitMask));
            var cacheTables = ChoiceBoxSettings.GetWords(new ChoiceBoxArgument("缓存对象类型", "", ""), false).ToList();
            // The cache-type choice box offers one word, its display name and the type ID of
            // User_Month_CacheTable.
            Assert.Equal(new[] { "用户月缓存表|" + DmoTypeIDAttribute.GetID(typeof(User_Month_CacheTable)) },
                cacheTables.Select(w => w.DisplayName + "|" + w.PhyName));
            Assert.True(Entry.CurrentRoot.PathExist("/MainSystem/B3Frameworks/Hippo/MyNoticeListModel"));
        }

        [Fact]
        public void AYearsWeeksStartOnItsFirstMondayAndItHasTwelveMonths() {
            if (RanInSite()) return;
            var weeks = BIFactory.Create<IWeekSettingBL>();
            var year = new WeekSetting();
            weeks.InitNewDmo(year);
            // A new setting's year starts as the current year.
            Assert.Equal(DateTime.Today.Year, year.Year);
            year.Year = 2024;
            weeks.Insert(year);
            var stored = weeks.Load(year.ID);
            var details = stored.Details.OrderBy(d => d.Number).ToList();
            // 1 January 2024 is a Monday; 53 weeks of 7 days end 370 days later, on 5 January
            // 2025.
            Assert.Equal(new object[] { "2024", 12, 53, new DateTime(2024, 1, 1), new DateTime(2025, 1, 5) },
                new object[] { stored.Name, stored.MonthDetails.Count, details.Count, details[0].WeekStart, details.Last().WeekEnd });
            var again = new WeekSetting();
            weeks.InitNewDmo(again);
            // With 2024 stored, the next new setting is given 2025.
            Assert.Equal(2025, again.Year);
            again.Year = 2024;
            // A second setting for a year already stored is refused.
            Assert.Equal("已存在2024年度的周次设置", Error(() => weeks.Insert(again)));
        }

        /// <summary>
        /// A script stored as Tools/BLMethodEventsEditPage stores it, for 新建 of the employees' BL (its key as the page's list
        /// gives it), runs around the next Insert: before changes the employee or refuses it, after refuses what was saved.
        /// </summary>
        [Fact]
        public void AStoredScriptRunsBeforeAndAfterItsBLMethodAndMayRefuseTheCall() {
            if (RanInSite()) return;
            var bl = ReflectionUtil.GetVersionSafeAssemblyQualifiedTypeName(typeof(IEmployeeBL));
            // The BL's insert method is picked by its display name, as the edit page lists it.
            var insert = BLMethodEventsRecPatch.GetBLMethods(bl).Single(m => m.DisplayName == "新建");
            // The before hook refuses one name and appends a suffix to any other; the after hook
            // refuses codes ending in X.
            BLMethodEventsIOService.Put("B3Frameworks", bl, insert.DisplayName, insert.PhyName, "class BLMethodEvents(BLMethodEventsBase):\n" +
                "\tdef before(self):\n\t\tif dmo.Name == '王五':\n\t\t\tself.error('不收王五')\n\t\tdmo.Name = dmo.Name + '(审)'\n" +
                "\tdef after(self):\n\t\tif dmo.Code.endswith('X'):\n\t\t\tself.error('编号不可以X结尾')\n");
            try {
                var employee = Insert<IEmployeeBL, Employee>(new Employee { Name = "赵六", Code = "Z" + mDivisions });
                Assert.Equal("赵六(审)", BIFactory.Create<IEmployeeBL>().Load(employee.ID).Name);
                Assert.Equal("不收王五", Error(() => Insert<IEmployeeBL, Employee>(new Employee { Name = "王五", Code = "W" + mDivisions })));
                Assert.Equal("编号不可以X结尾", Error(() => Insert<IEmployeeBL, Employee>(new Employee { Name = "钱七", Code = "Q" + mDivisions + "X" })));
                // Neither refused insert leaves a row, not even the one refused after saving.
                Assert.Equal(new[] { 0, 0 }, new[] { Count<Employee>("Code", "W" + mDivisions), Count<Employee>("Code", "Q" + mDivisions + "X") });
            } finally {
                // The script is reset even when an assertion fails, so later facts insert
                // employees without it.
                BLMethodEventsIOService.Reset(insert.PhyName);
            }
            // Without the script the formerly refused name is stored unchanged.
            Assert.Equal("王五", Insert<IEmployeeBL, Employee>(new Employee { Name = "王五", Code = "W" + mDivisions }).Name);
        }

        [Fact]
        public void ANewDatabaseGetsTheWorkFlowsStartAndEndStates() {
            if (RanInSite()) return;
            using (var install = new TransactionContext()) {
                // Runs every database initialiser that the B3Frameworks assembly declares, inside
                // one transaction.
                foreach (WpfUnitDbInitAttribute init in typeof(Domain).Assembly.GetCustomAttributes(typeof(WpfUnitDbInitAttribute), false)) {
                    init.Init(install);
                }
                // The changes are kept only when every initialiser succeeded and the transaction
                // is committed.
                install.Commit();
            }
            using (var session = Dmo.NewSession()) {
                // Steps 0 and -1 are the flow's start and end states.
                Assert.Equal(new[] { "初始", "结束" }, new[] { 0L, -1L }.Select(id => session.GetDmoPropertyByID<DepartmentWorkFlow_Detail, string>("Name", id)));
            }
        }
    }
}
