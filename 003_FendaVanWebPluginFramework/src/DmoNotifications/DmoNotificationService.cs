/*
 * Stores a queue of notification records in the Wpf_NotificationOpLog table and gives it to
 * DmoNotification as its storage service during initialisation. Save appends a row, TryGetHead
 * reads the row with the lowest ID and RemoveHead deletes that same row, so with the identity key
 * the queue is first-in, first-out: a consumer reads the head, handles it, then removes it. Each
 * call opens and commits its own session. On a normal run, DmoNotification.Continue is called
 * once, three minutes after startup.
 */
using System;
using System.Data;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DFXaml2;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.DomainObjects2.Notification;
using Forks.Utils;
using FendaVan.WebPluginFramework.Initing;

namespace FendaVan.WebPluginFramework.DmoNotifications
{
    sealed class InitDmoNotification : IInitStep
    {
        /// <summary>
        /// The one-shot timer is held in a static field so it stays referenced, and so cannot be
        /// collected, until its callback runs and clears it.
        /// </summary>
        static System.Threading.Timer mDelay;

        #region IInitStep Members

        public void Execute(InitContext context)
        {
            DmoNotification.Init(new Service());

            // mDelay是为了让数据库有时间更新，等待node_inited=0
            if (context.StartUpType == StartUpType.Run)
            {
                // Due time 3 * 60 * 1000 = 180,000 ms and period 0, so the callback fires exactly
                // once, on a thread-pool thread.
                mDelay = new System.Threading.Timer(_ =>
                {
                    DmoNotification.Continue();
                    mDelay = null;
                }, null, 3 * 60 * 1000, 0);
            }
        }

        public string Name
        {
            get { return "Dmo Notification"; }
        }
        #endregion

        sealed class Service : IDmoNotificationService
        {
            public void Save(NotificationRec rec)
            {
                var log = ToOpLog(rec);
                using (var session = Dmo.NewSession())
                {
                    session.AddNew(log);
                    session.Commit();
                }
            }

            public bool TryGetHead(out NotificationRec rec)
            {
                // Ordering by ID and taking the top row gives the oldest record; a null result is
                // treated as an empty queue and returns false.
                var query = new DmoQuery(typeof(NotificationOpLog));
                query.OrderBy.Expressions.Add(DQOrderByExpression.Create("ID"));
                query.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);
                using (var session = Dmo.NewSession())
                {
                    var log = (NotificationOpLog)session.ExecuteScalar(query);
                    session.Commit();

                    if (log == null)
                    {
                        rec = null;
                        return false;
                    }
                    else
                    {
                        rec = ToRec(log);
                        return true;
                    }
                }
            }

            public void RemoveHead()
            {
                // Deletes the row whose ID equals a MIN(ID) subquery, which is the row TryGetHead
                // returns; on an empty table MIN is NULL, no row matches and nothing is deleted.
                var join = new JoinAlias(typeof(NotificationOpLog));
                var selectDom = new DQueryDom(join);
                selectDom.Columns.Add(DQSelectColumn.Min("ID"));
                var delDom = new DQDeleteDom(typeof(NotificationOpLog));
                delDom.Where.Conditions.Add(
                    DQExpression.EQ(
                        DQExpression.Field("ID"),
                        DQExpression.SubQuery(selectDom)));

                using (var session = Dmo.NewSession())
                {
                    session.ExecuteNonQuery(delDom);
                    session.Commit();
                }
            }

            /// <summary>
            /// Encodes the payload by operation type: a Script carries a Type, stored as a
            /// version-safe assembly-qualified name; a PluginReload carries a plain string; any
            /// other type is serialised to XAML. ToRec must mirror these branches.
            /// </summary>
            static NotificationOpLog ToOpLog(NotificationRec rec)
            {
                var log = new NotificationOpLog();
                log.OpType = (int)rec.OpType;
                log.When = rec.When;
                if (rec.OpType == OpTypes.Script)
                {
                    log.DmoObject = ReflectionUtil.GetVersionSafeAssemblyQualifiedTypeName((Type)rec.DmoObject);
                }
                else if (rec.OpType == OpTypes.PluginReload)
                {
                    log.DmoObject = (string)rec.DmoObject;
                }
                else
                {
                    log.DmoObject = DFXamlUtil.WriteXaml(rec.DmoObject);
                }
                return log;
            }

            static NotificationRec ToRec(NotificationOpLog log)
            {
                var opType = (OpTypes)log.OpType;
                object obj;
                if (opType == OpTypes.Script)
                {
                    // Type.GetType returns null when the stored name cannot be resolved, so the
                    // record then carries a null object.
                    obj = Type.GetType(log.DmoObject);
                }
                else if (opType == OpTypes.PluginReload)
                {
                    obj = log.DmoObject;
                }
                else
                {
                    obj = DFXamlUtil.Load(log.DmoObject);
                }
                return new NotificationRec(opType, obj, log.When);
            }
        }
    }

    [BOClass]
    [KeyField("ID", KeyGenType.Identity)]
    [MapToTable("Wpf_NotificationOpLog")]
    public sealed class NotificationOpLog
    {
        long mID;
        public long ID
        {
            get { return mID; }
            set { mID = value; }
        }

        public DateTime When
        {
            get { return mWhen; }
            set { mWhen = value; }
        }
		DateTime mWhen;

        public int OpType
        {
            get { return mOpType; }
            set { mOpType = value; }
        }
        int mOpType;

        /// <summary>
        /// Non-null text column; the field starts as an empty string so a new object never holds
        /// null here.
        /// </summary>
        [DbColumn(AllowNull = false, DbType = SqlDbType.Text)]
        public string DmoObject
        {
            get { return mDmoObject; }
            set { mDmoObject = value; }
        }
        string mDmoObject = string.Empty;
    }        
}
