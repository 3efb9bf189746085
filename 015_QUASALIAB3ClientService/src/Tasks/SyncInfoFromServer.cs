/*
 * Timer task that rebuilds the client's local copies of users, employees and base data from the
 * server over JSON-RPC. Execute checks the server URL, initializes RpcFacade and then calls each
 * Sync method in a fixed order. Every Sync method follows one pattern: fetch the list, open a
 * TransactionContext, truncate the target table, insert one business object per item and commit,
 * so each table is replaced wholesale rather than merged. Payloads arrive in three shapes: lists
 * of RpcObject read field by field, JSON strings read with Json.NET, and JSON strings of tuples
 * read with the shared JavaScriptSerializer.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using Forks.EnterpriseServices.BusinessInterfaces;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.JsonRpc.Client;
using FendaVan.WebPluginFramework.TimerTasks;

namespace QUASALIA.B3ClientService.Tasks
{
    public class SyncInfoFromServer : ITimerTask
    {
        public string Name
        {
            get { return "从B3同步基础信息到Server服务器"; }
        }

        /// <summary>
        /// Shared by SyncLivestock and SyncBaseInfoFromString to parse tuple-shaped JSON; the other
        /// string payloads go through Json.NET instead.
        /// </summary>
        private static JavaScriptSerializer serializer = new JavaScriptSerializer();

        public void Execute()
        {
            var address = BO.ServerHost.GetServerUrl();
            if (string.IsNullOrEmpty(address))
                throw new Exception("请配置服务器地址");
            try
            {
                RpcFacade.Init(address, "B3ClientServer");
            }
            catch (Exception e)
            {
                // Only the exact message of a repeated Init is tolerated, so later timer runs
                // reuse the facade already started; any other failure aborts the whole sync before
                // any table is touched.
                if (e.Message != "Can only start once")
                    throw;
            }

            // Calls run one after another with no try around them, so an exception in any sync
            // skips every later table for this run, while tables already committed keep their new
            // contents.
            SyncWpfUser();
            SyncUserEmployee();
            SyncEmployee();
            SyncEmpInfoTable();

            SyncCar();
            SyncLivestock();
            SyncPurchaseType();
            SyncSupplier();
            SyncZone();
            SyncFarmer();
            SyncHogGrade();
            SyncLiveColonyHouse();
            SyncSanction();
            SyncLiveVarieties();
            SyncBodyDiscontItem();

            SyncClientGoodsSet();

            SyncCustomer();
            SyncDeliverGoodsLine();
            SyncWorkShop();
            SyncWorkUnit();
            SyncProductBatch();
            SyncStore();
        }

        private void SyncStore()
        {
            var data = RpcFacade.Call<string>("/MainSystem/B3ButcherManageForClient/Rpcs/BaseInfoRpc/SyncStoreList");
            // Json.NET fills BO.Store from the server's JSON field names, so those names and the
            // Store properties have to correspond.
            var infos = JsonConvert.DeserializeObject<List<BO.Store>>(data);
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_Store];";
                // Truncation and inserts share one transaction, and Commit is reached only after
                // every insert has run.
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info in infos)
                {
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncProductBatch()
        {
            // Same truncate-and-insert pattern as SyncStore, but fed by the butcher-manage
            // touch-screen RPC rather than the client base-info RPC.
            var data = RpcFacade.Call<string>("/MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/SyncProductBatch");
            var infos = JsonConvert.DeserializeObject<List<BO.ProductBatch>>(data);
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_ProductBatch];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info in infos)
                {
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncWorkUnit()
        {
            var data = RpcFacade.Call<string>("/MainSystem/B3ButcherManageForClient/Rpcs/BaseInfoRpc/SyncWorkUnitList");
            var infos = JsonConvert.DeserializeObject<List<BO.WorkUnit>>(data);
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_WorkUnit];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info in infos)
                {
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncWorkShop()
        {
            var data = RpcFacade.Call<string>("/MainSystem/B3ButcherManageForClient/Rpcs/BaseInfoRpc/SyncWorkShopList");
            var infos = JsonConvert.DeserializeObject<List<BO.WorkShop>>(data);
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_WorkShop];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info in infos)
                {
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncDeliverGoodsLine()
        {
            // Customer and delivery-line data both come from the sale-side offline base-info RPC,
            // not from the butcher-manage service used by most other syncs.
            var data =
                RpcFacade.Call<string>(
                    "/MainSystem/B3Sale/Rpcs/OffLineRpc/OffLineBaseInfo/OffLineBaseInfoRpc/SyncDeliverGoodsLineList");
            var infos = JsonConvert.DeserializeObject<List<BO.DeliverGoodsLine>>(data);
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_DeliverGoodsLine];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info in infos)
                {
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncCustomer()
        {
            var data =
                RpcFacade.Call<string>(
                    "/MainSystem/B3Sale/Rpcs/OffLineRpc/OffLineBaseInfo/OffLineBaseInfoRpc/SyncCustomerList");
            var infos = JsonConvert.DeserializeObject<List<BO.Customer>>(data);
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_Customer];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info in infos)
                {
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncClientGoodsSet()
        {
            var data = RpcFacade.Call<string>("/MainSystem/B3ButcherManageForClient/Rpcs/ClientGoodsSetRpc/GetList");
            var infos = JsonConvert.DeserializeObject<List<BO.ClientGoodsSet>>(data);
            using (TransactionContext tran = new TransactionContext())
            {
                // The detail table is truncated together with the header table, so no detail rows
                // from the previous copy remain beside the new headers.
                String sql = "truncate table [B3ClientService_ClientGoodsSet];" +
                             "truncate table [B3ClientService_ClientGoodsSet_Detail];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info in infos)
                {
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private static void SyncWpfUser()
        {
            // Each RpcObject field is read by name and with an explicit type, so these names have
            // to stay in step with what GetWpfUser returns.
            var data = RpcFacade.Call<List<Forks.JsonRpc.Client.Data.RpcObject>>("/MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/GetWpfUser");
            using (TransactionContext tran = new TransactionContext())
            {
                // IDENTITY_INSERT ON lets the inserts write the server's ID values into the
                // identity column, so local user IDs equal the server's instead of being newly
                // generated.
                String sql = "truncate table [WPF_User];SET IDENTITY_INSERT [WPF_User] ON;";

                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var rpcObject in data)
                {
                    var wpfUser = new BO.MinWPF_User();
                    wpfUser.ID = rpcObject.Get<long>("ID");
                    wpfUser.Name = rpcObject.Get<string>("Name");
                    wpfUser.Stopped = rpcObject.Get<bool>("Stopped");
                    // The password arrives as a byte array and is stored as received.
                    wpfUser.Password = rpcObject.Get<byte[]>("Password");
                    wpfUser.RoleSchema = rpcObject.Get<string>("RoleSchema");
                    tran.Session.Insert(wpfUser);
                }
                // SQL Server allows IDENTITY_INSERT ON for only one table per session at a time,
                // so it is switched off again before commit.
                sql = "SET IDENTITY_INSERT [WPF_User] OFF;";
                tran.Session.ExecuteSqlNonQuery(sql);
                tran.Commit();
            }
        }

        private void SyncUserEmployee()
        {
            var data = RpcFacade.Call<List<Forks.JsonRpc.Client.Data.RpcObject>>("/MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/GetUserEmployee");
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3Frameworks_User_Employee];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var rpcObject in data)
                {
                    var info = new B3Frameworks.BO.User_Employee();
                    // Only the two keys are copied; each row pairs a user ID with an employee ID
                    // exactly as the server sends them.
                    info.Employee_ID = rpcObject.Get<long>("Employee_ID");
                    info.User_ID = rpcObject.Get<long>("User_ID");
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncEmployee()
        {
            var data = RpcFacade.Call<List<Forks.JsonRpc.Client.Data.RpcObject>>("/MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/GetEmployee");
            using (TransactionContext tran = new TransactionContext())
            {
                // Same identity handling as SyncWpfUser, so Employee.ID keeps the server's value,
                // which EmpInfoTable.Employee_ID and the join in GetUserName refer to.
                String sql = "truncate table [B3Frameworks_Employee];SET IDENTITY_INSERT [B3Frameworks_Employee] ON;";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var rpcObject in data)
                {
                    var info = new QUASALIA.B3ClientService.BO.MinEmployee();
                    info.ID = rpcObject.Get<long>("ID");
                    info.Spell = rpcObject.Get<string>("Spell");
                    info.Name = rpcObject.Get<string>("Name");
                    info.Code = rpcObject.Get<string>("Code");
                    info.Stopped = rpcObject.Get<bool>("Stopped");
                    info.Domain_ID = rpcObject.Get<long>("Domain_ID");
                    // Fields the server does not send get local defaults: the employee is
                    // unlocked, and both timestamps are today's midnight, the same value for
                    // create and modify.
                    info.IsLocked = false;
                    info.CreateTime = DateTime.Today;
                    info.ModifyTime = info.CreateTime;
                    tran.Session.Insert(info);
                }
                sql = "SET IDENTITY_INSERT [B3Frameworks_Employee] OFF;";
                tran.Session.ExecuteSqlNonQuery(sql);
                tran.Commit();
            }
        }

        private void SyncEmpInfoTable()
        {
            var data = RpcFacade.Call<List<Forks.JsonRpc.Client.Data.RpcObject>>("/MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/GetEmpInfo");
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_EmpInfoTable];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var rpcObject in data)
                {
                    var info = new BO.EmpInfoTable();
                    info.User_ID = rpcObject.Get<long>("User_ID");
                    info.User_Name = rpcObject.Get<string>("User_Name");
                    info.Domain_ID = rpcObject.Get<long>("Domain_ID");
                    info.Employee_ID = rpcObject.Get<long>("Employee_ID");
                    info.Employee_Name = rpcObject.Get<string>("Employee_Name");
                    // Department and accounting unit are read as nullable long, so an employee
                    // without them keeps null; the user, domain and employee IDs are read as plain
                    // long.
                    info.Department_ID = rpcObject.Get<long?>("Department_ID");
                    info.Department_Name = rpcObject.Get<string>("Department_Name");
                    info.AccountingUnit_ID = rpcObject.Get<long?>("AccountingUnit_ID");
                    info.AccountingUnit_Name = rpcObject.Get<string>("AccountingUnit_Name");
                    info.Role = rpcObject.Get<string>("Role");
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncCar()
        {
            // Car goes through the generic RpcObject path, TouchScreenRpcs/GetCar, which supplies
            // ID, Name and Spell.
            SyncBaseInfo<BO.Car>("GetCar");
        }

        private void SyncLivestock()
        {
            var data = RpcFacade.Call<string>("/MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/GetLivestock");
            // The JSON is an array of five-item tuples mapped by position to ID, Name, Technics
            // (short), SortNum (nullable int) and Shortcut, so the server has to keep that field
            // order.
            var infos = serializer.Deserialize<List<CTuple<long, string, short, int?, string>>>(data);
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_Livestock];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info1 in infos)
                {
                    QUASALIA.B3ClientService.BO.Livestock info = new BO.Livestock();
                    info.ID = info1.Item1;
                    info.Name = info1.Item2;
                    info.Technics = info1.Item3;
                    info.SortNum = info1.Item4;
                    info.Shortcut = info1.Item5;
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncBodyDiscontItem()
        {
            // Body discount items arrive as tuple JSON rather than a list of RpcObject, so this
            // uses the string-based variant.
            SyncBaseInfoFromString<BO.BodyDiscontItem>("GetBodyDiscontItem");
        }

        /// <summary>
        /// 通过返回List[T:ID,N:Name,S:Spell]同步基础信息(如：屠宰线) 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rpcMethodName"></param>
        /// <param name="rpcClassName"></param>
        private void SyncBaseInfoFromString<T>(string rpcMethodName, string rpcClassName = null) where T : BO.BaseInfo, new()
        {
            // Every current caller omits rpcClassName, so the path defaults to the touch-screen
            // class; for example, "GetBodyDiscontItem" becomes
            // /MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/GetBodyDiscontItem.
            if (rpcClassName == null)
                rpcClassName = "TouchScreenRpcs";

            var data = RpcFacade.Call<string>(
                String.Format("/MainSystem/B3ButcherManage/Rpcs/{0}/{1}", rpcClassName, rpcMethodName));

            // Each triple maps by position: Item1 to ID, Item2 to Name and Item3 to Spell.
            var infos = serializer.Deserialize<List<CTuple<long, string, string>>>(data);

            // The table to truncate comes from T's mapping metadata, so one method serves every
            // BaseInfo type without a hard-coded table name.
            DmoInfo dmoInfo = Forks.EnterpriseServices.DomainObjects2.DmoInfo.Get(typeof(T));
            using (TransactionContext tran = new TransactionContext())
            {
                string sql = String.Format("truncate table [{0}];", dmoInfo.MappedDBObject);
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var info1 in infos)
                {
                    // The new() constraint lets the method construct T, and the BaseInfo
                    // constraint supplies the ID, Name and Spell members set here.
                    T info = new T();
                    info.ID = info1.Item1;
                    info.Name = info1.Item2;
                    info.Spell = info1.Item3;
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncPurchaseType()
        {
            var data = RpcFacade.Call<List<Forks.JsonRpc.Client.Data.RpcObject>>("/MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/GetPurchaseType");
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_PurchaseType];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var rpcObject in data)
                {
                    var info = new BO.PurchaseType();
                    // Only ID, read as short rather than the long used elsewhere, and Name are
                    // copied for purchase types.
                    info.ID = rpcObject.Get<short>("ID");
                    info.Name = rpcObject.Get<string>("Name");
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        private void SyncSupplier()
        {
            SyncBaseInfo<BO.Supplier>("GetSupplier");
        }

        private void SyncZone()
        {
            SyncBaseInfo<BO.Zone>("GetZone");
        }

        private void SyncFarmer()
        {
            SyncBaseInfo<BO.Farmer>("GetFarmer");
        }

        private void SyncHogGrade()
        {
            SyncBaseInfo<BO.HogGrade>("GetHogGrade");
        }

        private void SyncLiveColonyHouse()
        {
            SyncBaseInfo<BO.LiveColonyHouse>("GetLiveColonyHouse");
        }

        private void SyncSanction()
        {
            var data =
                RpcFacade.Call<List<Forks.JsonRpc.Client.Data.RpcObject>>("/MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/GetSanctionSetting");
            using (TransactionContext tran = new TransactionContext())
            {
                String sql = "truncate table [B3ClientService_Sanction];";
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var rpcObject in data)
                {
                    // Each sanction row carries its abnormal item's ID and name as plain copied
                    // fields, not as a link resolved locally.
                    var info = new BO.Sanction();
                    info.ID = rpcObject.Get<long>("ID");
                    info.AbnormalItem_ID = rpcObject.Get<long>("AbnormalItem_ID");
                    info.AbnormalItem_Name = rpcObject.Get<string>("AbnormalItem_Name");
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        void SyncLiveVarieties()
        {
            SyncBaseInfo<BO.LiveVarieties>("GetLiveVarieties");
        }
        #region private methods

        /// <summary>
        /// 通过返回List[ID,Name,Spell]同步基础信息(如：供应商) 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="rpcMethodName"></param>
        /// <param name="rpcClassName"></param>
        private void SyncBaseInfo<T>(string rpcMethodName, string rpcClassName = null) where T : BO.BaseInfo,new()
        {
            // With the default, SyncSupplier, for example, calls
            // /MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/GetSupplier.
            if (rpcClassName == null)
                rpcClassName = "TouchScreenRpcs";

            // Unlike SyncBaseInfoFromString, the payload is a list of RpcObject, and fields are
            // read by name rather than by position.
            var data = RpcFacade.Call<List<Forks.JsonRpc.Client.Data.RpcObject>>(
                String.Format("/MainSystem/B3ButcherManage/Rpcs/{0}/{1}", rpcClassName, rpcMethodName));

            DmoInfo dmoInfo = Forks.EnterpriseServices.DomainObjects2.DmoInfo.Get(typeof(T));
            using (TransactionContext tran = new TransactionContext())
            {
                // The table mapped to T is emptied inside the same transaction as the inserts, and
                // Commit follows only after the loop has inserted every item.
                string sql = String.Format("truncate table [{0}];", dmoInfo.MappedDBObject);
                tran.Session.ExecuteSqlNonQuery(sql);
                foreach (var rpcObject in data)
                {
                    T info = new T();
                    info.ID = rpcObject.Get<long>("ID");
                    info.Name = rpcObject.Get<string>("Name");
                    info.Spell = rpcObject.Get<string>("Spell");
                    tran.Session.Insert(info);
                }
                tran.Commit();
            }
        }

        #endregion
    }
}
