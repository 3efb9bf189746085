/*
 * Records a carcass barcode's weight at one of five numbered stages, one RPC endpoint per stage.
 * Each endpoint opens its own read-committed transactional session and resolves the barcode to one
 * GradeAndWeight_ID through GetCarcassStateWeightId. It then runs a single update on
 * CarcassStateWeight that sets that stage's weight and time, CurrentState and CurrentWeight, and
 * commits. The lookup and the update share one session, so both run in the same transaction. The
 * endpoints are independent, and nothing here checks that stages are recorded in order.
 */
using Forks.EnterpriseServices.JsonRpc;
using QUASALIA.B3ClientService.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3ClientService.NamedValueTemplate;
using System.Data;
using System;
using System.Collections.Generic;

namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    [Rpc]
    public static class TrunksIousOutInStoreRpc
    {
        [Rpc]
        public static void UpdateCarcassStateWeight1(string code, decimal weight)
        {
            // Commit is reached only when both the lookup and the update finish without throwing.
            using (IDmoSessionWithTransaction session = Dmo.NewSession(0, SessionBehaviors.None, IsolationLevel.ReadCommitted))
            {
                // Throws when the code matches no row or several rows, so the update never runs
                // with an unresolved id.
                long? id = TrunksIousOutInStoreRpc.GetCarcassStateWeightId(session, code);
                DQUpdateDom update1 = new DQUpdateDom(typeof(CarcassStateWeight));
                // Filters on the id just resolved, not on the barcode, so the update targets the
                // GradeAndWeight_ID found by the lookup.
                update1.Where.Conditions.Add(DQCondition.EQ("GradeAndWeight_ID", id));
                update1.Columns.Add(new DQUpdateColumn("State1Weight", weight));
                // The time comes from the server's local clock when the update is built, not from
                // the caller.
                update1.Columns.Add(new DQUpdateColumn("State1WeightTime", DateTime.Now));
                update1.Columns.Add(new DQUpdateColumn("CurrentState", 胴体状态.胴体称重));
                // CurrentWeight copies this stage's weight, so it holds whichever stage was
                // written last; for example, stage 1 with 250.5 and then stage 2 with 248.0 leave
                // State1Weight 250.5, State2Weight 248.0 and CurrentWeight 248.0.
                update1.Columns.Add(new DQUpdateColumn("CurrentWeight", weight));
                session.ExecuteNonQuery(update1);
                session.Commit();
            }
        }

        [Rpc]
        public static void UpdateCarcassStateWeight2(string code, decimal weight)
        {
            // Same steps as stage 1, but writes the State2 columns and sets CurrentState to 入预冷库.
            using (IDmoSessionWithTransaction session = Dmo.NewSession(0, SessionBehaviors.None, IsolationLevel.ReadCommitted))
            {
                long? id = TrunksIousOutInStoreRpc.GetCarcassStateWeightId(session, code);
                DQUpdateDom update1 = new DQUpdateDom(typeof(CarcassStateWeight));
                update1.Where.Conditions.Add(DQCondition.EQ("GradeAndWeight_ID", id));
                update1.Columns.Add(new DQUpdateColumn("State2Weight", weight));
                update1.Columns.Add(new DQUpdateColumn("State2WeightTime", DateTime.Now));
                update1.Columns.Add(new DQUpdateColumn("CurrentState", 胴体状态.入预冷库));
                update1.Columns.Add(new DQUpdateColumn("CurrentWeight", weight));
                session.ExecuteNonQuery(update1);
                session.Commit();
            }
        }

        [Rpc]
        public static void UpdateCarcassStateWeight3(string code, decimal weight)
        {
            // Same steps, writing the State3 columns with CurrentState 分割领用.
            using (IDmoSessionWithTransaction session = Dmo.NewSession(0, SessionBehaviors.None, IsolationLevel.ReadCommitted))
            {
                long? id = TrunksIousOutInStoreRpc.GetCarcassStateWeightId(session, code);
                DQUpdateDom update1 = new DQUpdateDom(typeof(CarcassStateWeight));
                update1.Where.Conditions.Add(DQCondition.EQ("GradeAndWeight_ID", id));
                update1.Columns.Add(new DQUpdateColumn("State3Weight", weight));
                update1.Columns.Add(new DQUpdateColumn("State3WeightTime", DateTime.Now));
                update1.Columns.Add(new DQUpdateColumn("CurrentState", 胴体状态.分割领用));
                update1.Columns.Add(new DQUpdateColumn("CurrentWeight", weight));
                session.ExecuteNonQuery(update1);
                session.Commit();
            }
        }

        [Rpc]
        public static void UpdateCarcassStateWeight4(string code, decimal weight)
        {
            // Same steps, writing the State4 columns with CurrentState 入销售库.
            using (IDmoSessionWithTransaction session = Dmo.NewSession(0, SessionBehaviors.None, IsolationLevel.ReadCommitted))
            {
                long? id = TrunksIousOutInStoreRpc.GetCarcassStateWeightId(session, code);
                DQUpdateDom update1 = new DQUpdateDom(typeof(CarcassStateWeight));
                update1.Where.Conditions.Add(DQCondition.EQ("GradeAndWeight_ID", id));
                update1.Columns.Add(new DQUpdateColumn("State4Weight", weight));
                update1.Columns.Add(new DQUpdateColumn("State4WeightTime", DateTime.Now));
                update1.Columns.Add(new DQUpdateColumn("CurrentState", 胴体状态.入销售库));
                update1.Columns.Add(new DQUpdateColumn("CurrentWeight", weight));
                session.ExecuteNonQuery(update1);
                session.Commit();
            }
        }

        [Rpc]
        public static void UpdateCarcassStateWeight5(string code, decimal weight)
        {
            // Same steps, writing the State5 columns with CurrentState 销售出库.
            using (IDmoSessionWithTransaction session = Dmo.NewSession(0, SessionBehaviors.None, IsolationLevel.ReadCommitted))
            {
                long? id = TrunksIousOutInStoreRpc.GetCarcassStateWeightId(session, code);
                DQUpdateDom update1 = new DQUpdateDom(typeof(CarcassStateWeight));
                update1.Where.Conditions.Add(DQCondition.EQ("GradeAndWeight_ID", id));
                update1.Columns.Add(new DQUpdateColumn("State5Weight", weight));
                update1.Columns.Add(new DQUpdateColumn("State5WeightTime", DateTime.Now));
                update1.Columns.Add(new DQUpdateColumn("CurrentState", 胴体状态.销售出库));
                update1.Columns.Add(new DQUpdateColumn("CurrentWeight", weight));
                session.ExecuteNonQuery(update1);
                session.Commit();
            }
        }

        /// <summary>
        /// Reads every GradeAndWeight_ID whose Code equals the barcode and accepts the result only
        /// when exactly one id comes back.
        /// </summary>
        private static long? GetCarcassStateWeightId(IDmoSession session, string code)
        {
            List<long> ids = new List<long>();
            DQueryDom query = new DQueryDom(new JoinAlias(typeof(CarcassStateWeight)));
            query.Where.Conditions.Add(DQCondition.EQ("Code", code));
            query.Columns.Add(DQSelectColumn.Field("GradeAndWeight_ID"));
            // The reader is disposed before the count is checked, so the whole result set is read
            // first.
            using (IDQDataReader reader = session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    // Unboxes the column directly, so the stored value has to be a long.
                    long id = (long)reader[0];
                    ids.Add(id);
                }
            }

            // The exception message names the barcode, so the caller can tell which scan failed.
            if (ids.Count == 0)
            {
                throw new Exception("没有找到条码：" + code + " 对应的记录");
            }
            else if (ids.Count > 1)
            {
                // A duplicate code throws instead of picking one row, so two records are never
                // updated for one scan.
                throw new Exception("找到条码：" + code + " 对应的多条记录");
            }

            // After both checks the list holds exactly one id, so this never returns null even
            // though the return type is nullable.
            return ids[0];
        }
    }
}
