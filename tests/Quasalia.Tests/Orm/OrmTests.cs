using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using Xunit;

namespace Quasalia.Tests.Orm {

    public class OrmState {
        public static readonly NamedValue<OrmState> Active = new NamedValue<OrmState>(1);
        public static readonly NamedValue<OrmState> Left = new NamedValue<OrmState>(2);
    }

    [KeyField("ID", KeyGenType.Identity), MapToTable("Orm_Dept")]
    public class OrmDept {
        public long ID { get; set; }
        public string Name { get; set; }
    }

    [KeyField("ID", KeyGenType.Identity)]
    public class OrmEmp {
        public long ID { get; set; }
        public string Name { get; set; }
        public long? Dept_ID { get; set; }
        [Join("Dept_ID", "ID"), ReferenceTo(typeof(OrmDept), "Name")]
        public string Dept_Name { get; set; }
        [Join("ID", "Emp_ID"), ReferenceTo(typeof(OrmLogin), "Login")]
        public string Login { get; set; }
        public decimal Salary { get; set; }
        public NamedValue<OrmState> State { get; set; }
        public bool Stopped { get; set; }
        public DateTime Hired { get; set; }
        [RowVersion]
        public int RowVersion { get; set; }
    }

    [KeyField("Emp_ID")]
    public class OrmLogin {
        public long Emp_ID { get; set; }
        [DbColumn(AllowNull = false, DefaultValue = "guest")]
        public string Login { get; set; }
    }

    [KeyField("ID", KeyGenType.Identity)]
    public class OrmBadge {
        public long ID { get; set; }
        public long Emp_ID { get; set; }
        [Join("Emp_ID", "ID"), ReferenceTo(typeof(OrmEmp), "Dept_Name")]
        public string Dept_Name { get; set; }
    }

    [KeyField("ID", KeyGenType.Identity)]
    public class OrmOrder {
        private readonly DmoCollection<OrmLine> mLines = new DmoCollection<OrmLine>();
        public long ID { get; set; }
        public string No { get; set; }
        [OneToMany(typeof(OrmLine), "Seq"), Join("ID", "Order_ID")]
        public DmoCollection<OrmLine> Lines { get { return mLines; } }
    }

    [KeyField("ID", KeyGenType.Identity)]
    public class OrmLine {
        public long ID { get; set; }
        public long Order_ID { get; set; }
        public int Seq { get; set; }
        public decimal Qty { get; set; }
    }

    [KeyField("A"), KeyField("B")]
    [DBIndex("IX_OrmPair_Note", "Note", false, 0), DBIndexType("IX_OrmPair_Note", IndexType.UniqueIndex)]
    public class OrmPair {
        public string A { get; set; }
        public int B { get; set; }
        public string Note { get; set; }
    }

    public class OrmSum {
        public long Dept_ID { get; set; }
        public decimal Total { get; set; }
    }

    public sealed class OrmTests : IDisposable {

        private readonly string mFile = Path.Combine(Path.GetTempPath(), "orm-" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose() {
            foreach (var suffix in new[] { "", "-wal", "-shm" }) {
                File.Delete(mFile + suffix);
            }
        }

        private IDmoSessionWithTransaction Session() {
            return Dmo.NewSession(mFile);
        }

        private List<object[]> Rows(IDmoSession session, DQueryDom query) {
            var rows = new List<object[]>();
            using (var reader = session.ExecuteReader(query)) {
                while (reader.Read()) {
                    rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader[i]).ToArray());
                }
            }
            return rows;
        }

        private long Seed(IDmoSession s) {
            var sales = new OrmDept { Name = "Sales" };
            var it = new OrmDept { Name = "IT" };
            s.Insert(sales);
            s.Insert(it);
            var names = new[] { "Ann", "Bob", "Cid", "Dan", "Eve" };
            for (int i = 0; i < names.Length; i++) {
                var e = new OrmEmp { Name = names[i], Dept_ID = i < 3 ? sales.ID : i == 3 ? it.ID : (long?)null, Salary = 100m * (i + 1) + 0.25m,
                    State = i == 4 ? OrmState.Left : OrmState.Active, Hired = new DateTime(2020, 1, 1).AddDays(i) };
                s.Insert(e);
            }
            return sales.ID;
        }

        [Fact]
        public void ObjectsAreStoredLoadedUpdatedAndDeletedByTheirMapping() {
            using (var s = Session()) {
                long sales = Seed(s);
                var ann = (OrmEmp)s.Load(new DmoIdentity(typeof(OrmEmp), 1L));
                s.Insert(new OrmLogin { Emp_ID = ann.ID });
                s.Commit();

                ann = (OrmEmp)Dmo.Load(s, typeof(OrmEmp), 1L);
                Assert.Equal(new object[] { "Ann", sales, "Sales", "guest", 100.25m, OrmState.Active, false, new DateTime(2020, 1, 1), 0 },
                    new object[] { ann.Name, ann.Dept_ID, ann.Dept_Name, ann.Login, ann.Salary, ann.State, ann.Stopped, ann.Hired, ann.RowVersion });
                Assert.Equal("Active", ann.State.ToString());
                Assert.Null(((OrmEmp)s.Load(new DmoIdentity(typeof(OrmEmp), 5L))).Dept_Name);

                // The row version is checked and raised; a stale copy is refused.
                var stale = (OrmEmp)s.Load(new DmoIdentity(typeof(OrmEmp), 1L));
                ann.Stopped = true;
                s.Update(ann);
                Assert.Equal(1, ann.RowVersion);
                Assert.Throws<System.Data.DBConcurrencyException>(() => s.Update(stale));
                Assert.True(((OrmEmp)s.Load(new DmoIdentity(typeof(OrmEmp), 1L))).Stopped);

                // Composite keys load by their values; a unique index comes from DBIndex and DBIndexType.
                s.Insert(new OrmPair { A = "x", B = 1, Note = "uno" });
                s.Commit();
                Assert.Equal("uno", ((OrmPair)s.Load(new DmoIdentity(typeof(OrmPair), new PropertyHash { { "A", "x" }, { "B", 1 } }))).Note);
                Assert.ThrowsAny<Exception>(() => s.Insert(new OrmPair { A = "y", B = 1, Note = "uno" }));
            }
            using (var s = Session()) {
                s.Delete(new DmoIdentity(typeof(OrmEmp), 2L));
                s.Delete(new DmoIdentity(typeof(OrmEmp), 99L));
            }
            using (var s = Session()) {
                Assert.NotNull(s.Load(new DmoIdentity(typeof(OrmEmp), 2L)));
            }
        }

        [Fact]
        public void QueriesBecomeSqlWithExpressionsGroupingAndSubQueries() {
            using (var s = Session()) {
                long sales = Seed(s);
                var q = new DQueryDom(new JoinAlias("e", typeof(OrmEmp)));
                q.Columns.Add(DQSelectColumn.Field("Name"));
                q.Columns.Add(DQSelectColumn.Create(DQExpression.Add(DQExpression.IfNull(DQExpression.Field("Dept_ID"), DQExpression.Value(0L)), DQExpression.ConstValue(1L)), "Plus"));
                q.Columns.Add(DQSelectColumn.Field("State"));
                q.Where.Conditions.Add(DQCondition.Or(DQCondition.IsNull(DQExpression.Field("Dept_ID")), DQCondition.InEQ("Dept_ID", sales)));
                q.Where.Conditions.Add(DQCondition.Between("Hired", new DateTime(2019, 1, 1), new DateTime(2021, 1, 1)));
                q.OrderBy.Expressions.Add(DQOrderByExpression.Create("Name"));
                Assert.Equal(new[] { new object[] { "Dan", 3L, OrmState.Active }, new object[] { "Eve", 1L, OrmState.Left } }, Rows(s, q));

                // Aggregates by group, a registered query table joined by alias, a sub-query and a joined read-only field.
                var sum = new DQueryDom(new JoinAlias(typeof(OrmEmp)));
                sum.Columns.Add(DQSelectColumn.Field("Dept_ID"));
                sum.Columns.Add(DQSelectColumn.Sum("Salary"));
                sum.GroupBy.Expressions.Add(DQExpression.Field("Dept_ID"));
                var top = new DQueryDom(new JoinAlias(typeof(OrmDept)));
                var sums = new JoinAlias(typeof(OrmSum));
                top.RegisterQueryTable(typeof(OrmSum), new[] { "Dept_ID", "Total" }, sum);
                top.From.AddJoin(JoinType.Inner, sums, DQCondition.EQ(sums, "Dept_ID", top.From.RootSource.Alias, "ID"));
                top.Columns.Add(DQSelectColumn.Field("Name"));
                top.Columns.Add(DQSelectColumn.Field("Total", sums));
                var count = new DQueryDom(new JoinAlias(typeof(OrmEmp)));
                count.Columns.Add(DQSelectColumn.Count());
                count.Where.Conditions.Add(DQCondition.EQ("Dept_Name", "Sales"));
                top.Columns.Add(DQSelectColumn.Create(DQExpression.SubQuery(count), "Staff"));
                top.OrderBy.Expressions.Add(DQOrderByExpression.Create("Name"));
                Assert.Equal(new[] { new object[] { "IT", 400.25m, 3L }, new object[] { "Sales", 600.75m, 3L } }, Rows(s, top));
                Assert.Equal(Rows(s, top), Rows(s, top.Clone()));
                Assert.True(top.QueryTableRegisted(typeof(OrmSum)));
                Assert.Equal(3L, s.ExecuteScalar(count));

                var distinct = new DQueryDom(new JoinAlias(typeof(OrmEmp))) { Distinct = true, Range = SelectRange.Top(5) };
                distinct.Columns.Add(DQSelectColumn.Field("State"));
                Assert.Equal(2, Rows(s, distinct).Count);

                // Objects by DmoQuery; statements by the update, delete and insert-select doms.
                var byDept = new DmoQuery(typeof(OrmEmp));
                byDept.Where.Conditions.Add(DQCondition.EQ("Dept_Name", "Sales")).Add(DQCondition.GreaterThan("Salary", 150m));
                byDept.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID", true));
                Assert.Equal(new[] { "Cid", "Bob" }, s.ExecuteList(byDept).Cast<OrmEmp>().Select(e => e.Name));

                var raise = new DQUpdateDom(typeof(OrmEmp));
                raise.Columns.Add(new DQUpdateColumn("Salary", DQExpression.Add(DQExpression.Field("Salary"), DQExpression.Value(1m))));
                raise.Columns.Add(new DQUpdateColumn("Stopped", true));
                raise.Where.Conditions.Add(DQCondition.EQ("Dept_Name", "IT"));
                Assert.Equal(1, s.ExecuteNonQuery(raise));
                var dan = (OrmEmp)s.Load(new DmoIdentity(typeof(OrmEmp), 4L));
                Assert.Equal(new object[] { 401.25m, true }, new object[] { dan.Salary, dan.Stopped });

                var copy = new DQueryDom(new JoinAlias(typeof(OrmEmp)));
                copy.Columns.Add(DQSelectColumn.Field("ID"));
                copy.Columns.Add(DQSelectColumn.Create(DQExpression.Snippet<string>("'copied'"), "Login"));
                copy.Where.Conditions.Add(DQCondition.InEQ(DQExpression.IfNull(DQExpression.Field("Dept_ID"), DQExpression.Value(0L)), sales));
                Assert.Equal(2, s.ExecuteNonQuery(new DQInsertSelectDom(typeof(OrmLogin), copy) { Columns = { "Emp_ID", "Login" } }));
                s.Insert(new OrmBadge { Emp_ID = 4 });
                var badge = (OrmBadge)s.ExecuteScalar(new DmoQuery(typeof(OrmBadge)));
                Assert.Equal("IT", badge.Dept_Name);

                var remove = new DQDeleteDom(typeof(OrmEmp));
                remove.Where.Conditions.Add(DQCondition.EQ("Login", "copied"));
                Assert.Equal(2, s.ExecuteNonQuery(remove));
                Assert.Equal(3, s.ExecuteList(new DmoQuery(typeof(OrmEmp))).Count);
            }
        }

        [Fact]
        public void DetailsFollowTheirParentsUpdateAndAttachedCollections() {
            using (var s = Session()) {
                var order = new OrmOrder { No = "A1" };
                order.Lines.Add(new OrmLine { Seq = 2, Qty = 2.5m });
                order.Lines.Add(new OrmLine { Seq = 1, Qty = 1 });
                s.Insert(order);

                var loaded = (OrmOrder)s.Load(new DmoIdentity(typeof(OrmOrder), order.ID));
                loaded.Lines.RemoveAt(0);
                loaded.Lines[0].Qty = 7;
                loaded.Lines.Add(new OrmLine { Seq = 3, Qty = 3 });
                s.Update(loaded);
                var again = (OrmOrder)s.Load(new DmoIdentity(typeof(OrmOrder), order.ID));
                Assert.Equal(new[] { 7m, 3m }, again.Lines.Select(l => l.Qty));

                var all = new DmoCollection<OrmLine>();
                s.Fill(all, new DmoQuery(typeof(OrmLine)));
                all.RemoveAt(1);
                all[0].Qty = 9;
                all.Add(new OrmLine { Order_ID = order.ID, Seq = 4, Qty = 4 });
                s.AttachDmoCollection(all);
                Assert.Equal(new[] { 9m, 4m }, ((OrmOrder)s.Load(new DmoIdentity(typeof(OrmOrder), order.ID))).Lines.Select(l => l.Qty));
            }
        }

        [Fact]
        public void RawSqlServerTextRunsTranslated() {
            using (var s = Session()) {
                Seed(s);
                s.ExecuteSqlNonQuery("SET IDENTITY_INSERT [Orm_Dept] ON;");
                s.Insert(new OrmDept { ID = 50, Name = "Ops" });
                s.ExecuteSqlNonQuery("SET IDENTITY_INSERT [Orm_Dept] OFF");
                var plain = new OrmDept { ID = 50, Name = "Lab" };
                s.Insert(plain);
                Assert.Equal(51, plain.ID);

                s.ExecuteSqlNonQuery(@"/* batch */
delete Tests_OrmEmp from Orm_Dept
where Orm_Dept.ID = Tests_OrmEmp.Dept_ID and Orm_Dept.Name = @Name

update Tests_OrmEmp set Stopped = 1 where 1 = 0", "@Name", "Sales");
                Assert.Equal(0, (int)s.ExecuteSqlScalar("select @@ROWCOUNT"));
                Assert.Equal(1L, s.ExecuteSqlScalar("select top 1 count(*) from dbo.Tests_OrmEmp where Name <> @a", "@a;@b", "Dan", "unused"));
                s.ExecuteSqlNonQuery("truncate table [Tests_OrmEmp]");
                var again = new OrmEmp { Name = "New" };
                s.Insert(again);
                Assert.Equal(1, again.ID);

                var q = new DQueryDom(new JoinAlias(typeof(OrmEmp)));
                q.Columns.Add(DQSelectColumn.Create(new DQComposed("DATEADD(year,DATEDIFF(year,", "Hired", ",GETDATE()),", "Hired", ")"), "Birthday"));
                q.Columns.Add(DQSelectColumn.Create(DQExpression.Snippet<int>("DATALENGTH([Name])"), "Len"));
                var row = Rows(s, q).Single();
                Assert.Equal(new object[] { DateTime.Today.Year, 3 }, new object[] { ((DateTime)row[0]).Year, row[1] });
                Assert.Contains("SQLite", s.ExecuteSqlScalar("SELECT @@VERSION").ToString());
                Assert.Equal(DBNull.Value, s.ExecuteSqlScalar("select object_id(N'[Nothing]')"));
            }
        }

        /// <summary>A project-made expression: raw SQL around fields, written through the visitor.</summary>
        [Serializable]
        private class DQComposed : IDQExpression {
            private readonly string[] mParts;
            public DQComposed(params string[] parts) { mParts = parts; }
            public ISqlDom Build(JoinManager joinMan) { throw new NotSupportedException(); }
            public Type ExpressionType { get { return typeof(DateTime); } }
            public void ResolveJoin(JoinManager joinMan) { }
            public object Clone() { return this; }
            public void Accept(IDQueryDomVisitor visitor) {
                for (int i = 0; i < mParts.Length; i++) {
                    if (i % 2 == 0) {
                        visitor.VisitLiteral(new DQLiteralExpression(mParts[i], typeof(string)));
                    } else {
                        visitor.VisitFieldRef((DQFieldRefExpression)DQExpression.Field(mParts[i]));
                    }
                }
            }
        }
    }
}
