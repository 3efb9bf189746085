/*
 * Check action that compares a store's accounting unit with the bill's. The script passes both IDs
 * in a list, and the action loads the store's unit in its own session and rejects a mismatch.
 */
using System;
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.BusinessInterfaces;
using FendaVan.WebPluginFramework.BIPlugins.BLEvents;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Utils;

namespace QUASALIA.B3Frameworks.BLMethodActions
{
    internal class StoreAccouningUnitConformalInBill : IBLMethodAction
    {
        public string Description
        {
            get
            {
                return @"
判断仓库所属的会计单位应与单据上的会计单位一致
参数是一个数组，传入会计单位ID和仓库ID,一个完整的例子如下:
global before_actions,action_parameters
before_actions.Add(""B3Frameworks.单据上仓库会计单位一致"")
action_parameters[""B3Frameworks.单据上仓库会计单位一致""]=[dmo.AccountingUnit_ID,dmo.Store_ID]
";
            }
        }

        public void Execute(IDmoContext context, object dmo, object parameter)
        {
            // Expects a list whose first item is the accounting unit ID and whose second is the
            // store ID, each boxed as a long or null.
            var param = parameter as System.Collections.IList;

            long? accountingUnitID = (long?)param[0];//会计单位
            long? storeID = (long?)param[1];  //仓库
            if (accountingUnitID == null)
            {
                throw new Exception("会计单位不能为空");
            }
            if (storeID == null)
            {
                throw new Exception("仓库不能为空");
            }
            long? storeAu = null;
            using (var session = Dmo.NewSession())
            {
               // Reads only the store's AccountingUnit_ID property, in a fresh session that is
               // disposed right after.
               storeAu= InnerBLUtil.GetDmoPropertyByID<Store, long?>(session, "AccountingUnit_ID", (long)storeID);
            }
            // A store with no accounting unit passes; only a different non-null unit throws.
            if (storeAu != null && storeAu != accountingUnitID)
            {
                throw new Exception("仓库所属的会计单位与单据不一致");
            }
        }

      
        public IList<string> Features
        {
            get { return new string[] { }; }
        }

        public string Name
        {
            get { return "B3Frameworks.单据上仓库会计单位一致"; }
        }
    }
}
