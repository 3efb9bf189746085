/*
 * Persists memo phrases grouped by data kind through Dmo sessions: Load reads every Memo value
 * stored under a kind, Delete removes one phrase, and Save stores one. Each call opens and commits
 * its own read-committed session.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Collections.Generic;
using FendaVan.WebControls2;
using FendaVan.WebControls2.ChoiceBoxes;

namespace FendaVan.WebPluginFramework
{
    internal sealed class MemoInputSetting : IMemoInputService
    {
        public IList<string> Load(string dataKind)
        {
            DQueryDom qd = new DQueryDom(new JoinAlias(typeof(MemoInput)));
            qd.Columns.Add(DQSelectColumn.Field("Memo"));
            // Only the Memo column is selected, filtered by DataKind; a kind with no rows gives an
            // empty list.
            qd.Where.Conditions.Add(DQCondition.EQ("DataKind", dataKind));

            List<string> result = new List<string>();
            using (IDmoSessionWithTransaction session = Dmo.NewSession(SessionBehaviors.None, System.Data.IsolationLevel.ReadCommitted))
            {
                using (IDQDataReader reader = session.ExecuteReader(qd))
                {
                    while (reader.Read())
                        result.Add((string)reader[0]);
                }
                // Commit ends the transaction even though the query only reads.
                session.Commit();
            }
            return result;
        }

        public void Delete(string dataKind, string item)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession(SessionBehaviors.None, System.Data.IsolationLevel.ReadCommitted))
            {
                // The entity to delete is identified just by its kind and text.
                session.AddDelete(new MemoInput(dataKind,item));
                session.Commit();
            }
        }

        public void Save(string dataKind, string item)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession(SessionBehaviors.None, System.Data.IsolationLevel.ReadCommitted))
            {
                MemoInput mi = new MemoInput(dataKind, item);
                //保证插入到最后一个item
                session.Delete(mi);
                session.AddNew(mi);
                session.Commit();
            }
        }
    }
}
