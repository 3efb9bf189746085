/*
 * Maintains by-product trace records keyed by bar code. Records are inserted within a caller's
 * session, and in-store time or send details are stamped onto the record found by bar code. Each
 * update method opens its own session, looks up the ID, updates that single row and commits. An
 * unknown bar code throws before anything is written.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using QUASALIA.B3ClientService.BO;
using FendaVan.WebPluginFramework;
using System;

namespace QUASALIA.B3ClientService.Utils
{
    public class SegmentationByPproductTraceBL
    {

        /// <summary>
        /// Uses the caller's session and does not commit, so committing is left to the caller. The
        /// return value is dmo.ID as it stands after the insert.
        /// </summary>
        public static long Insert(IDmoSession session, SegmentationByPproductTrace dmo)
        {
            session.Insert(dmo);
            return dmo.ID;
        }

        public static void SetInStoreTime(string barCode, DateTime inStoreTime)
        {
            // If the lookup throws, the using block disposes the session without reaching Commit.
            using(var dmoSession = Dmo.NewSession())
            {
                var id = CheckIsExistByBarCode(dmoSession, barCode);

                var dom = new DQUpdateDom(typeof(SegmentationByPproductTrace));
                dom.Where.Conditions.Add(DQCondition.EQ(DQField.ColumnNameOf<SegmentationByPproductTrace>(p => p.ID), id));
                dom.Columns.Add(new DQUpdateColumn(DQField.ColumnNameOf<SegmentationByPproductTrace>(p => p.InStoreTime), inStoreTime));
                dmoSession.ExecuteNonQuery(dom);
                dmoSession.Commit();
            }
        }

        public static void SetSendInfo(string barCode, DateTime sendTime, string customerName, string carNumber,long? saleOutStoreId=null)
        {
            using (var dmoSession = Dmo.NewSession())
            {
                var id = CheckIsExistByBarCode(dmoSession, barCode);

                var dom = new DQUpdateDom(typeof(SegmentationByPproductTrace));
                dom.Where.Conditions.Add(DQCondition.EQ(DQField.ColumnNameOf<SegmentationByPproductTrace>(p => p.ID), id));
                dom.Columns.Add(new DQUpdateColumn(DQField.ColumnNameOf<SegmentationByPproductTrace>(p => p.SendTime), sendTime));
                dom.Columns.Add(new DQUpdateColumn(DQField.ColumnNameOf<SegmentationByPproductTrace>(p => p.CarNumber), carNumber));
                dom.Columns.Add(new DQUpdateColumn(DQField.ColumnNameOf<SegmentationByPproductTrace>(p => p.Customer_Name), customerName));

                // saleOutStoreId is written even when omitted, so a call without it sets
                // B3SaleOutStore_ID to null.
                dom.Columns.Add(new DQUpdateColumn(DQField.ColumnNameOf<SegmentationByPproductTrace>(p => p.B3SaleOutStore_ID),
                    saleOutStoreId));


                dmoSession.ExecuteNonQuery(dom);
                dmoSession.Commit();
            }
        }

        /// <summary>
        /// Returns the ID of the record with this bar code and throws when the query yields no
        /// value, which aborts the caller before its update.
        /// </summary>
        private static long CheckIsExistByBarCode(IDmoSessionWithTransaction session, string barCode)
        {
            var dom = new DQueryDom(new JoinAlias(typeof(SegmentationByPproductTrace)));
            dom.Where.Conditions.Add(DQCondition.EQ("BarCode", barCode));
            dom.Columns.Add(DQSelectColumn.Field("ID"));

            var result = dom.EExecuteScalar<long?>(session);
            if (!result.HasValue)
            {
                throw new Exception("不存在条码为：" + barCode + " 的记录");
            }

            return result.Value;
        }
    }
}
