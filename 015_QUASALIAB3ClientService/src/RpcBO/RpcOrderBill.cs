/*
 * Carries an order bill over RPC: an optional accounting unit and date, detail rows, and IDs to
 * delete.
 */
using System;

namespace QUASALIA.B3ClientService.RpcBO
{
    public class RpcOrderBill
    {
        public long? AccountingUnit_ID { get; set; }

        public DateTime? Date { get; set; }

        public SOrderDetail[] Details { get; set; }

        public long[] DeleteIDs { get; set; }
    }
}
