/*
 * Gives one shared sync client for weighing records. It supplies the insert, update and delete
 * endpoint paths to SyncToServerBase and offers a static count of one day's records in the local
 * database. The constructor is private, so GetInstance is the only way to get an instance; it
 * creates that instance lazily under a lock. GetTodayTotalCount does not use the instance at all.
 */
using System;
using System.Linq;
using SegmentationWeight.Rpc.Dto;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace SegmentationWeight.Rpc
{
    public class SegmentationWeightRecordRpc : BO.SyncToServerBase<SegmentationWeightRecord>
    {
        private SegmentationWeightRecordRpc() { }

        /// <summary>
        /// Stays null until the first GetInstance call; locker guards its creation.
        /// </summary>
        private static SegmentationWeightRecordRpc uniqueInstance;
        private static readonly object locker = new object();
        public static SegmentationWeightRecordRpc GetInstance()
        {
            // The outer check skips locking once the instance exists. The inner check stops two
            // threads that both saw null from each creating an instance.
            if (uniqueInstance == null)
            {
                lock (locker)
                {
                    if (uniqueInstance == null)
                    {
                        uniqueInstance = new SegmentationWeightRecordRpc();
                    }
                }
            }
            return uniqueInstance;
        }

        /// <summary>
        /// These paths differ only in their last segment: Insert, Update or Delete.
        /// </summary>
        protected override string InsertRpcUrl
        {
            get { return "/MainSystem/B3ClientService/Rpcs/BillRpc/SegmentationWeightRecordRpc/Insert"; }
        }

        protected override string UpdateRpcUrl
        {
            get { return "/MainSystem/B3ClientService/Rpcs/BillRpc/SegmentationWeightRecordRpc/Update"; }
        }

        protected override string DeleteRpcUrl
        {
            get { return "/MainSystem/B3ClientService/Rpcs/BillRpc/SegmentationWeightRecordRpc/Delete"; }
        }

        /// <summary>
        /// 获取某日总条数
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static int GetTodayTotalCount(DateTime date)
        {
            var q = new DQueryDom(new JoinAlias(typeof(SegmentationWeightRecord)));
            q.Columns.Add(DQSelectColumn.Count());
            // The range is half-open. A date at 15:30 gives from 00:00 that day up to, but not
            // including, 00:00 the next day, so a record made exactly at midnight counts for the
            // new day.
            q.Where.Conditions.Add(DQCondition.GreaterThanOrEqual("CreateTime", date.Date));
            q.Where.Conditions.Add(DQCondition.LessThan("CreateTime", date.Date.AddDays(1)));
            using (var session = BO.LocalDmoSession.New())
            {
                // This counts local rows through LocalDmoSession. Convert.ToInt32 turns whatever
                // numeric type the scalar comes back as into an int, and a null scalar into 0.
                var num = session.ExecuteScalar(q);
                return Convert.ToInt32(num);
            }
        }
    }
}
