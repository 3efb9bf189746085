/*
 * Deserializes an in-store record from JSON and, in one committed session, flags the matching
 * weight records as stored before inserting the record. It returns the new record's ID.
 */
using System.Linq;
using Forks.EnterpriseServices.JsonRpc;

using System.Data;

using Forks.EnterpriseServices.DomainObjects2;

using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Newtonsoft.Json;
using QUASALIA.B3ClientService.BO;
namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    [Rpc]
    public static class SegmentationInStoreRecordRpc
    {
        [Rpc]
        public static long Insert(string json)
        {
            var data = JsonConvert.DeserializeObject<SegmentationInStoreRecord>(json);
            using (var session = Dmo.NewSession(0, SessionBehaviors.Const, IsolationLevel.ReadCommitted))
            {
                // This update and the insert share the session and commit together; the update
                // affects every weight record with that BarCode, which may be none.
                UpdateWeightRecordInStored(session, data.BarCode);
                session.Insert(data);
                session.Commit();
            }
            // ID is read after the session closes, so it depends on Insert having filled it in.
            return data.ID;
        }

        private static void UpdateWeightRecordInStored(IDmoSession session, string barCode)
        {
            var query = new DQUpdateDom(typeof(SegmentationWeightRecord));
            ((DQGroupCondition)query.Where).Conditions.Add(DQCondition.EQ("BarCode", barCode));
            query.Columns.Add(new DQUpdateColumn("IsInStored", true));
            session.ExecuteNonQuery(query);
        }
    }
}
