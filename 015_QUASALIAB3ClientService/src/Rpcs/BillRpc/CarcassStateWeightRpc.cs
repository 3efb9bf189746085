/*
 * Reads and writes CarcassStateWeight records and reads GradeAndWeight_Detail rows, returning JSON
 * built by one shared JavaScriptSerializer. The list call selects one day's records column by
 * column and rebuilds each entity from the reader by position, so the column list and the index
 * casts must stay in step. Each write opens its own session, runs a single insert or update and
 * commits before returning.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.JsonRpc;
using System;
using System.Collections.Generic;
using FendaVan.WebPluginFramework;
using System.Web.Script.Serialization;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Data;
using System.Transactions;
using QUASALIA.B3ClientService.BO;
using QUASALIA.B3Frameworks.Utils;
using System.IO;
namespace QUASALIA.B3ClientService.Rpcs.BillRpc
{
    [Rpc(RpcFlags.None)]
    public static class CarcassStateWeightRpc
    {
        static JavaScriptSerializer serializer = new JavaScriptSerializer();

        [Rpc(RpcFlags.None)]
        public static string GetCarcassStateWeightList(DateTime date, long? maxID)
        {
            var table = new JoinAlias(typeof(CarcassStateWeight));
            var qd = new DQueryDom(table);
            qd.Columns.Add(DQSelectColumn.Field("GradeAndWeight_ID"));
            qd.Columns.Add(DQSelectColumn.Field("Code"));
            qd.Columns.Add(DQSelectColumn.Field("CurrentWeight"));
            qd.Columns.Add(DQSelectColumn.Field("Nubmber"));
            qd.Columns.Add(DQSelectColumn.Field("Product_ID"));
            qd.Columns.Add(DQSelectColumn.Field("Product_Name"));
            qd.Columns.Add(DQSelectColumn.Field("State1Weight"));
            qd.Columns.Add(DQSelectColumn.Field("State2Weight"));
            qd.Columns.Add(DQSelectColumn.Field("State3Weight"));
            qd.Columns.Add(DQSelectColumn.Field("State4Weight"));
            qd.Columns.Add(DQSelectColumn.Field("State5Weight"));
            qd.Columns.Add(DQSelectColumn.Field("Time"));
            // The window runs from date to date plus 23:59:59, so a midnight date D covers D
            // 00:00:00 through D 23:59:59; a date carrying a time part shifts the whole window
            // forward by that amount.
            qd.Where.Conditions.Add(DQCondition.Between(DQExpression.Field(table, "Time"), date, date + new TimeSpan(23, 59, 59)));
            var list = new List<CarcassStateWeight>();
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                using (var reader = session.ExecuteReader(qd))
                {
                    while (reader.Read())
                    {
                        CarcassStateWeight cs = new CarcassStateWeight();
                        // Indexes follow the Columns.Add order above, and each cast must match the
                        // stored type of its column; GradeAndWeight_ID is the only non-nullable
                        // cast.
                        cs.GradeAndWeight_ID = (long)reader[0];
                        cs.Code = (long?)reader[1];
                        cs.CurrentWeight = (decimal?)reader[2];
                        cs.Nubmber = (decimal?)reader[3];
                        cs.Product_ID = (long?)reader[4];
                        cs.Product_Name = (string)reader[5];
                        cs.State1Weight = (decimal?)reader[6];
                        cs.State2Weight = (decimal?)reader[7];
                        cs.State3Weight = (decimal?)reader[8];
                        cs.State4Weight = (decimal?)reader[9];
                        cs.State5Weight = (decimal?)reader[10];
                        cs.Time = (DateTime?)reader[11];
                        list.Add(cs);
                    }
                }
            }

            return serializer.Serialize(list);
        }
        [Rpc(RpcFlags.None)]
        public static string GetGradeAndWeight_DetailByCode(long code)
        {
            var dmo = new DmoQuery(typeof(GradeAndWeight_Detail));
            // The code argument is matched against the ID column, and results are ordered by Index
            // with the direction given by the second Create argument.
            dmo.Where.Conditions.Add(DQCondition.EQ("ID", code));
            dmo.OrderBy.Expressions.Add(DQOrderByExpression.Create("Index", true));

            return serializer.Serialize(dmo.EExecuteList());
        }
        [Rpc(RpcFlags.None)]
        public static long UpdateOrInsertDetail(string json, bool fillTechnics)
        {
            // The incoming JSON passes through ConvertUtil.ESerializeDateTime before
            // JavaScriptSerializer reads it into a CarcassStateWeight.
            json = ConvertUtil.ESerializeDateTime(json);
            var entity = serializer.Deserialize<CarcassStateWeight>(json);
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                // Issues an Insert for the deserialized entity, and the value returned is the
                // entity's GradeAndWeight_ID as it stands after Commit.
                session.Insert(entity);
                session.Commit();
                return entity.GradeAndWeight_ID;
            }
        }

        [Rpc(RpcFlags.None)]
        public static int UpdateProduct(long id,long ProductID,string ProductName)
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                var update = new DQUpdateDom(typeof(CarcassStateWeight));
                // Every row whose GradeAndWeight_ID equals id gets both product fields set, and
                // the method returns 1 even if no row matched.
                update.Where.Conditions.Add(DQCondition.EQ("GradeAndWeight_ID", id));
                update.Columns.Add(new DQUpdateColumn("Product_ID", ProductID));
                update.Columns.Add(new DQUpdateColumn("Product_Name", ProductName));
                session.ExecuteNonQuery(update);
                session.Commit();
            }

            return 1;
        }

    }
}
