using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BO.BO.Bill;
using BO.Utils.BillRpc;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace BO.Utils
{
    /// <summary>
    /// The grading station's records in its local database: every weighing and grade is stored here at
    /// once (key SID) and pushed to the server by Sync, which keeps the server's ID.
    /// </summary>
    public static class LocalGradeAndWeightBL
    {
        /// <summary>The newest records of a kill date (by Index, newest first), deleted ones left out.</summary>
        public static BindingList<GradeAndWeight_Detail> GetDetails(DateTime date, int top)
        {
            return new BindingList<GradeAndWeight_Detail>(Query(date, false).OrderByDescending(x => x.Index).Take(top).ToList());
        }

        public static List<GradeAndWeight_Detail> GetGradeAndWeightDetails(DateTime date, int? order, int? index, short? technics)
        {
            return Query(date, false).Where(x => (order == null || x.Order == order) && (index == null || x.Index == index)
                && (technics == null || x.Technics == technics)).OrderBy(x => x.Index).ToList();
        }

        /// <summary>(technics, head count, weight) of the graded records of a kill date.</summary>
        public static List<Tuple<short, int, decimal>> GetSumNumber(DateTime date, int? order, short? technics)
        {
            return GetGradeAndWeightDetails(date, order, null, technics).Where(x => x.Technics != null).GroupBy(x => x.Technics.Value)
                .Select(g => Tuple.Create(g.Key, g.Count(), g.Sum(x => x.Weight ?? 0))).ToList();
        }

        /// <summary>Records of a kill date so far, deleted ones included, so label serials stay unique.</summary>
        public static int GetTodayTotalCount(DateTime date)
        {
            return Query(date, true).Count;
        }

        public static void Insert(GradeAndWeight_Detail detail)
        {
            using (var session = LocalDmoSession.New())
            {
                session.Insert(detail);
                session.Commit();
            }
        }

        /// <summary>Writes the named columns of the record and marks it for the next Sync.</summary>
        public static void Update(GradeAndWeight_Detail detail, string[] columns)
        {
            detail.IsSynced = false;
            Write(detail, columns.Concat(new[] { "IsSynced" }));
        }

        public static void InsertOrUpdate(GradeAndWeight_Detail detail)
        {
            detail.IsSynced = false;
            using (var session = LocalDmoSession.New())
            {
                if (detail.SID == 0)
                    session.Insert(detail);
                else
                    session.Update(detail);
                session.Commit();
            }
        }

        /// <summary>Marks the record deleted; Sync then deletes it on the server.</summary>
        public static void DeleteBySID(long sid)
        {
            Update(new GradeAndWeight_Detail { SID = sid, IsDeleted = true }, new[] { "IsDeleted" });
        }

        public static void SetGradeFinish(int order, DateTime date, short technics)
        {
            var query = new DmoQuery(typeof(GradeFinish));
            query.Where.Conditions.Add(DQCondition.EQ("Order", order));
            query.Where.Conditions.Add(DQCondition.EQ("Date", date.Date));
            query.Where.Conditions.Add(DQCondition.EQ("Technics", technics));
            using (var session = LocalDmoSession.New())
            {
                if (session.ExecuteList(query).Count == 0)
                    session.Insert(new GradeFinish { Order = order, Date = date.Date, Technics = technics });
                session.Commit();
            }
        }

        /// <summary>
        /// Pushes the unsynced records: graded or deleted ones (an ungraded weighing waits for its
        /// grade); a record deleted before it ever reached the server is only marked synced.
        /// </summary>
        public static void Sync()
        {
            var query = new DmoQuery(typeof(GradeAndWeight_Detail));
            query.Where.Conditions.Add(DQCondition.EQ("IsSynced", false));
            List<GradeAndWeight_Detail> rows;
            using (var session = LocalDmoSession.New())
            {
                rows = session.ExecuteList(query).Cast<GradeAndWeight_Detail>().Where(x => x.Technics != null || x.IsDeleted).ToList();
            }
            foreach (var row in rows)
            {
                if (!row.IsDeleted || row.ID != 0)
                    row.ID = GradeAndWeightRpc.UpdateOrInsertDetailOrDelete(row);
                row.IsSynced = true;
                Write(row, new[] { "ID", "IsSynced" });
            }
        }

        /// <summary>Fills the graded count and finish mark of the server's lots from the local records.</summary>
        internal static void FillLocalState(List<GradeAndWeight> lots, DateTime date, short technics)
        {
            var details = Query(date, false);
            var finish = new DmoQuery(typeof(GradeFinish));
            finish.Where.Conditions.Add(DQCondition.EQ("Date", date.Date));
            finish.Where.Conditions.Add(DQCondition.EQ("Technics", technics));
            List<int> finished;
            using (var session = LocalDmoSession.New())
            {
                finished = session.ExecuteList(finish).Cast<GradeFinish>().Select(x => x.Order).ToList();
            }
            foreach (var lot in lots)
            {
                lot.Already = details.Count(x => x.OrderDetail_ID == lot.OrderDetail_ID && x.Technics == technics);
                lot.Finish = finished.Contains(lot.Order);
            }
        }

        private static void Write(GradeAndWeight_Detail detail, IEnumerable<string> columns)
        {
            var update = new DQUpdateDom(typeof(GradeAndWeight_Detail));
            foreach (var column in columns)
                update.Columns.Add(new DQUpdateColumn(column, typeof(GradeAndWeight_Detail).GetProperty(column).GetValue(detail)));
            update.Where.Conditions.Add(DQCondition.EQ("SID", detail.SID));
            using (var session = LocalDmoSession.New())
            {
                session.ExecuteNonQuery(update);
                session.Commit();
            }
        }

        private static List<GradeAndWeight_Detail> Query(DateTime date, bool withDeleted)
        {
            var query = new DmoQuery(typeof(GradeAndWeight_Detail));
            query.Where.Conditions.Add(DQCondition.EQ("Date", date.Date));
            if (!withDeleted)
                query.Where.Conditions.Add(DQCondition.EQ("IsDeleted", false));
            using (var session = LocalDmoSession.New())
            {
                return session.ExecuteList(query).Cast<GradeAndWeight_Detail>().ToList();
            }
        }
    }
}
