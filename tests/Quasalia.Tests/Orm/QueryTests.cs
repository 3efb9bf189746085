/*
 * Tests, on the shared database, that the sample user RPCs and the XML queries of the UserManage
 * and OperationLogViewer pages return the expected rows. Each test runs under an internal BL
 * context that the constructor sets and Dispose clears again. The page queries are loaded from
 * embedded resources, receive their inputs as QBE links and are then built and filled through a
 * DFDataAdapter.
 */
using System;
using System.Linq;
using FendaVan.Web.Pages.Tools;
using FendaVan.WebControls2;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DataForm;
using Xunit;

namespace Quasalia.Tests.Orm {

    /// <summary>Queries into data-form tables: 003's sample RPCs, and the pages' XML queries as their QueryContainers build them.</summary>
    [Collection("Database")]
    public sealed class QueryTests : IDisposable {

        /// <summary>
        /// User BL created once for each test instance and used to make the rows that the queries
        /// must find or leave out.
        /// </summary>
        private readonly IUserBL mUsers;

        public QueryTests(WpfDb db) {
            BLContext.Current = new WpfInternalBLContext();
            mUsers = BIFactory.Create<IUserBL>();
        }

        public void Dispose() {
            BLContext.Current = null;
        }

        [Fact]
        public void TheSampleRpcsListTheUsersWholeAndAPageAtATime() {
            // A stopped user is made so that the test can show the full list leaves it out.
            mUsers.Stop(mUsers.Create("页停", "pw", ""));
            var all = SampleRpcs.GetAllUsers();
            Assert.Equal(new[] { "ID", "Name", "RoleSchema" }, all.Columns.Select(c => c.Name));
            // The first row is the seeded system user, ID 1, with role schema default.
            Assert.Equal(new object[] { 1L, "system", "default" }, Enumerable.Range(0, 3).Select(i => all.Rows[0][i]));
            Assert.DoesNotContain(all.Rows, r => (string)r["Name"] == "页停");
            // The arguments (1, 2) give rows 2 and 3 of the full list (skip 1, take 2), while
            // TotalCount still counts every row.
            var page = SampleRpcs.GetUsers(1, 2);
            Assert.Equal(all.Rows.Count, page.TotalCount);
            Assert.Equal(all.Rows.Skip(1).Take(2).Select(r => r["Name"]), page.Data.Rows.Select(r => r["Name"]));
        }

        private static QueryContainer Resource(string page) {
            // The resource name is the page name inside the tool pages' namespace, e.g.
            // "FendaVan.WebPluginFramework.Pages.Tools.UserManage.xml", read from the assembly
            // that holds UserManage.
            return QueryContainer.FromResource("FendaVan.WebPluginFramework.Pages.Tools." + page + ".xml", typeof(UserManage).Assembly);
        }

        [Fact]
        public void ThePagesXmlQueriesTakeTheGivenInputsOnly() {
            var ann = mUsers.Create("查询甲", "pw", "北区");
            mUsers.Stop(mUsers.Create("查询乙", "pw", "北区"));
            mUsers.Create("查询丙", "pw", "南区");
            // UserManage: a name and a remark in part; stopped users only when the box is ticked.
            var users = Resource("UserManage");
            // Name and remark are matched by part: "查询" against all three new users, "北" against
            // the 北区 remark.
            users.AddLink(new ValueQBELink("查询"), "$Name");
            users.AddLink(new ValueQBELink("北"), "$Remark");
            // IsEmpty leaves the Stopped input unset; as 445 shows, stopped users are then left
            // out.
            users.AddLink(new ValueQBELink(true) { IsEmpty = true }, "$Stopped");
            Func<string[]> names = () => new DFDataAdapter(new LoadArguments(users.Build())).PagedFill().Data.Rows.Select(r => (string)r["Name"]).ToArray();
            // Only 甲 is listed: 乙 is stopped and 丙's remark is 南区.
            Assert.Equal(new[] { "查询甲" }, names());
            ((ValueQBELink)users.GetLink("$Stopped")).IsEmpty = false;
            // With the box ticked, the stopped 乙 is listed too.
            Assert.Equal(new[] { "查询甲", "查询乙" }, names());

            // OperationLogViewer: the rows of one user account between two times, newest first, by a part of the operation.
            var log = Resource("OperationLogViewer");
            // Limits the log to one user account, from midnight until a minute from now, for
            // operations containing "密码".
            log.AddLink(new ValueQBELink(ann.ID), "$EntityID");
            log.AddLink(new ValueQBELink(DateTime.Today), "$timeBegin");
            log.AddLink(new ValueQBELink(DateTime.Now.AddMinutes(1)), "$timeEnd");
            log.AddLink(new ValueQBELink("密码"), "$Operate");
            // These two changes happen before Build at 457, so the query sees both of them.
            mUsers.ChangePassword_Admin(ann, "p2");
            mUsers.ChangePassword_Admin(ann, "p3");
            var rows = new DFDataAdapter(new LoadArguments(log.Build())).PagedFill();
            Assert.Equal(2, rows.TotalCount);
            // The log's user is "internal" because the BL context is internal; "设置密码" is the admin
            // change.
            Assert.Equal(new object[] { "internal", "用户帐号", ann.ID, "设置密码", true }, new[] { "User", "Entity", "EntityID", "Operate", "Success" }.Select(c => rows.Data.Rows[0][c]));
            // Newest first: the first row's time is not earlier than the second's.
            Assert.True((DateTime)rows.Data.Rows[0]["Time"] >= (DateTime)rows.Data.Rows[1]["Time"]);
        }
    }
}
