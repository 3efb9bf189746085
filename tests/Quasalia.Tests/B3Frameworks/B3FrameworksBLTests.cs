using System;
using System.Linq;
using FendaVan.WebPluginFramework;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.Utils.Configuration;
using QUASALIA.B3Frameworks;
using QUASALIA.B3Frameworks.BL;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.BO.NamedValueTemplate;
using Xunit;

namespace Quasalia.Tests.B3Frameworks {

    /// <summary>B3Frameworks' BLs through BIFactory proxies with 003's BI plugins, each test in a division of its own.</summary>
    [Collection("Database")]
    public sealed class B3FrameworksBLTests : IDisposable {

        private static int mDivisions;
        private readonly IUserBL mUsers = BIFactory.Create<IUserBL>();
        private readonly DomainUser mManager;
        private readonly SpecialDomainUserBLScope mScope;

        // Each test works as the manager ("system") of a new division.
        public B3FrameworksBLTests() {
            BLContext.Current = new WpfInternalBLContext();
            var domain = new Domain { Name = "分厂" + ++mDivisions, Code = "D" + mDivisions };
            BIFactory.Create<IDomainBL>().Insert(domain);
            BIFactory.Create<IDomainBL>().AddManager(domain, mUsers.Get("system").ID);
            mManager = BIFactory.Create<IDomainUserBL>().LoadByUser(domain.ID, mUsers.Get("system").ID);
            mScope = new SpecialDomainUserBLScope(mManager.ID);
        }

        public void Dispose() {
            mScope.Dispose();
            BLContext.Current = null;
        }

        private static T Insert<TBL, T>(T dmo) where TBL : IBaseInfoBL<T> where T : BaseInfo {
            var bl = BIFactory.Create<TBL>();
            bl.InitNewDmo(dmo);
            bl.Insert(dmo);
            return dmo;
        }

        /// <summary>The message of the BL's own exception, inside the one FriendlyBLErrorPlugin wraps it in.</summary>
        private static string Error(Action action) {
            var e = Assert.ThrowsAny<Exception>(action);
            return (e is FriendlyBLErrorException ? e.InnerException : e).Message;
        }

        private static int Count<T>(string field, object value) {
            var query = new DmoQuery(typeof(T));
            query.Where.Conditions.Add(DQCondition.EQ(field, value));
            using (var session = Dmo.NewSession()) {
                return session.ExecuteList(query).Count;
            }
        }

        [Fact]
        public void DivisionUsersEmployeesAndStoresAreKeptPerDivision() {
            Assert.Equal("system", mManager.User_Name);
            var domainUsers = BIFactory.Create<IDomainUserBL>();
            domainUsers.CreateDomainUser("clerk" + mDivisions, "pw", "default", null);
            var clerk = domainUsers.LoadByUser(mManager.Domain_ID.Value, mUsers.Get("clerk" + mDivisions).ID);
            Assert.Equal(new object[] { "clerk" + mDivisions, mManager.Domain_ID }, new object[] { clerk.User_Name, clerk.Domain_ID });
            Assert.Equal("当前用户已经是此板块的用户", Error(() => domainUsers.AddSelectedUser(clerk.User_ID)));

            var employees = BIFactory.Create<IEmployeeBL>();
            var employee = Insert<IEmployeeBL, Employee>(new Employee { Name = "张三", Code = "E" + mDivisions });
            employee.Name = "张三丰";
            employees.Update(employee);
            var stored = employees.Load(employee.ID);
            Assert.Equal(new object[] { "张三丰", mManager.Domain_ID, 1 }, new object[] { stored.Name, stored.Domain_ID, stored.RowVersion });
            Assert.Equal("已存在相同的编号", Error(() => Insert<IEmployeeBL, Employee>(new Employee { Name = "李四", Code = "E" + mDivisions })));

            var stores = BIFactory.Create<IStoreBL>();
            var store = new Store { Name = "冷库", Code = "S" + mDivisions };
            store.CargoSpaces.Add(new CargoSpace { Name = "A1" });
            Insert<IStoreBL, Store>(store);
            store = stores.Load(store.ID);
            store.CargoSpaces.Add(new CargoSpace { Name = "A2" });
            stores.Update(store);
            Assert.Equal(new[] { "A1", "A2" }, stores.Load(store.ID).CargoSpaces.Select(c => c.Name).OrderBy(n => n));
            store.CargoSpaces.RemoveAt(0);
            Assert.Equal("仓库中不可删除货位", Error(() => stores.Update(store)));
        }
    }
}
