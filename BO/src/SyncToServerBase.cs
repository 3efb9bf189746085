using System;
using System.Linq;
using BO.BO;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.JsonRpc.Client;

namespace BO
{
    /// <summary>
    /// Records kept in the local database first and pushed to the server later: Insert/Update/Delete
    /// only touch the local table and mark the row unsynced; SyncToServer sends each unsynced row to
    /// the Insert, Update or Delete RPC of the subclass and keeps the server's ID in Service_ID.
    /// </summary>
    public abstract class SyncToServerBase<T> where T : LocalSyncBase
    {
        protected abstract string InsertRpcUrl { get; }

        protected abstract string UpdateRpcUrl { get; }

        protected abstract string DeleteRpcUrl { get; }

        public void Insert(T dmo)
        {
            dmo.CreateTime = DateTime.Now;
            Save(s => s.Insert(dmo));
        }

        public void Update(T dmo)
        {
            dmo.IsSynced = false;
            Save(s => s.Update(dmo));
        }

        public void Delete(T dmo)
        {
            dmo.WillBeDeleted = true;
            Update(dmo);
        }

        public void SyncToServer()
        {
            var query = new DmoQuery(typeof(T));
            query.Where.Conditions.Add(DQCondition.EQ("IsSynced", false));
            T[] rows;
            using (var session = LocalDmoSession.New())
            {
                rows = session.ExecuteList(query).Cast<T>().ToArray();
            }
            foreach (var dmo in rows)
            {
                if (dmo.WillBeDeleted)
                {
                    if (dmo.Service_ID != null)
                        RpcFacade.Call<int>(DeleteRpcUrl, dmo.Service_ID.Value);
                    Save(s => s.Delete(dmo));
                    continue;
                }
                if (dmo.Service_ID == null)
                    dmo.Service_ID = RpcFacade.Call<long>(InsertRpcUrl, dmo.GetDtoJson());
                else
                    RpcFacade.Call<int>(UpdateRpcUrl, dmo.GetDtoJson());
                dmo.IsSynced = true;
                Save(s => s.Update(dmo));
            }
        }

        private static void Save(Action<IDmoSession> action)
        {
            using (var session = LocalDmoSession.New())
            {
                action(session);
                session.Commit();
            }
        }
    }
}
