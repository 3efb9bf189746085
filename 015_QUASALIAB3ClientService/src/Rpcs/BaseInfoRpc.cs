/*
 * Serves base-data pick lists and edits over JSON-RPC. Most read calls take one of two paths. Some
 * load whole entities through DmoQuery and return them as JSON text. Others build a DQueryDom that
 * selects only ID and Name, caps the result at 50 rows, optionally filters by Name or Spell, and
 * turns each row into a WordPair. Farmer, Car and Supplier writes go through two generic helpers,
 * and each helper opens its own session, runs one statement and commits. The only state kept
 * between calls is one shared serializer instance.
 */
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.JsonRpc;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaVan.WebPluginFramework;
using System.Web.Script.Serialization;
using System.Data;
using System.Transactions;
using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3ClientService.BO;
using System.IO;

namespace QUASALIA.B3ClientService.Rpcs
{
    [Rpc(RpcFlags.None)]
    public static class BaseInfoRpc
    {
        /// <summary>
        /// Only GetLivestock uses this instance; the other JSON results in this class are produced
        /// with Newtonsoft.Json instead.
        /// </summary>
        static JavaScriptSerializer serializer = new JavaScriptSerializer();
        [Rpc(RpcFlags.None)]
        public static string GetWorkShopList()
        {
            // Loads every WorkShop row with no filter or limit and serializes the full entities,
            // not just ID and Name.
            var dmo = new DmoQuery(typeof(WorkShop));
            var list = dmo.EExecuteList().Cast<WorkShop>().ToList();
            return Newtonsoft.Json.JsonConvert.SerializeObject(list);
        }
		[Rpc(RpcFlags.None)]
        public static string GetWorkUnitList()
        {
            // Same unfiltered full-entity load as GetWorkShopList, applied to WorkUnit.
            var dmo = new DmoQuery(typeof(WorkUnit));
            var list = dmo.EExecuteList().Cast<WorkUnit>().ToList();
            return Newtonsoft.Json.JsonConvert.SerializeObject(list);
        }
        [Rpc(RpcFlags.None)]
        public static string GetProductBatchList()
        {
            // Top(5) caps the result at five batches; no order is set, so which five come back is
            // left to the database.
            var list = new DmoQuery(typeof(ProductBatch)) { Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(5) }.EExecuteList().Cast<ProductBatch>().ToList();
            return Newtonsoft.Json.JsonConvert.SerializeObject(list);
        }
        [Rpc(RpcFlags.None)]
        public static List<WordPair> GetCarList(string input, string args, int top)
        {
            // Car, Supplier, Zone, Farmer, HogGrade, LiveColonyHouse, WhiteBar and LiveVarieties
            // all delegate here, so they share the same row cap, columns and text filter.
            return GetBaseInfoList<Car>(input, args, top);
        }
        [Rpc(RpcFlags.None)]
        public static List<WordPair> GetSupplierList(string input, string args, int top)
        {
            return GetBaseInfoList<Supplier>(input, args, top);
        }
        /// <summary>
        /// Builds a two-column pick-list query for any BaseInfo subtype and streams its rows
        /// through a reader in a fresh session.
        /// </summary>
        private static List<WordPair> GetBaseInfoList<T>(string input, string args, int top) where T : global::QUASALIA.B3ClientService.BO.BaseInfo
        {
            var qd = new DQueryDom(new JoinAlias(typeof(T)));
            // Clamps the requested size: top = 80 becomes 50, while top = 20 stays 20.
            if (top > 50)
                top = 50;
            // A negative top leaves Range unset, so every matching row is returned; values from 0
            // to 50 set a TOP limit.
            if (top >= 0)
                qd.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(top);
            // The order of these two columns fixes the reader indexes below: 0 is ID and 1 is
            // Name.
            qd.Columns.Add(DQSelectColumn.Field("ID"));
            qd.Columns.Add(DQSelectColumn.Field("Name"));
            // Null or empty input adds no condition, so the list is drawn from the whole table;
            // otherwise a row qualifies when either Name or Spell is like the input.
            if (!string.IsNullOrEmpty(input))
                qd.Where.Conditions.Add(DQCondition.Or(DQCondition.Like("Name", input), DQCondition.Like("Spell", input)));
            var list = new List<WordPair>();
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                using (var reader = session.ExecuteReader(qd))
                {
                    // Each row becomes a WordPair with the Name text as its first argument and the
                    // ID text as its second.
                    while (reader.Read())
                        list.Add(new WordPair(reader[1].ToString(), reader[0].ToString()));
                }
            }
            return list;
        }
        [Rpc(RpcFlags.None)]
        public static List<WordPair> GetPurchaseTypeList(string input, string args, int top)
        {
            // Builds the same ID and Name query as GetBaseInfoList for PurchaseType, with the same
            // 50-row clamp and negative-means-unbounded rule.
            var qd = new DQueryDom(new JoinAlias(typeof(PurchaseType)));
            if (top > 50)
                top = 50;
            // The input text is not used for filtering.
            if (top >= 0)
                qd.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(top);
            qd.Columns.Add(DQSelectColumn.Field("ID"));
            qd.Columns.Add(DQSelectColumn.Field("Name"));
            var list = new List<WordPair>();
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                using (var reader = session.ExecuteReader(qd))
                {
                    while (reader.Read())
                        list.Add(new WordPair(reader[1].ToString(), reader[0].ToString()));
                }
            }
            return list;
        }
        [Rpc(RpcFlags.None)]
        public static List<WordPair> GetEmployeeList(string input, string args, int top)
        {
            // Follows the GetBaseInfoList pattern for Employee but adds a fixed condition on
            // Stopped.
            var qd = new DQueryDom(new JoinAlias(typeof(Employee)));
            if (top > 50)
                top = 50;
            if (top >= 0)
                qd.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(top);
            qd.Columns.Add(DQSelectColumn.Field("ID"));
            qd.Columns.Add(DQSelectColumn.Field("Name"));
            // Added whether or not input is given, so rows with Stopped set to true are left out
            // even for an empty search.
            qd.Where.Conditions.Add(DQCondition.EQ("Stopped", false));
            if (!string.IsNullOrEmpty(input))
                qd.Where.Conditions.Add(DQCondition.Or(DQCondition.Like("Name", input), DQCondition.Like("Spell", input)));
            var list = new List<WordPair>();
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                using (var reader = session.ExecuteReader(qd))
                {
                    while (reader.Read())
                        list.Add(new WordPair(reader[1].ToString(), reader[0].ToString()));
                }
            }
            return list;
        }
        [Rpc(RpcFlags.None)]
        public static List<WordPair> GetZoneList(string input, string args, int top)
        {
            return GetBaseInfoList<Zone>(input, args, top);
        }
        [Rpc(RpcFlags.None)]
        public static List<WordPair> GetFarmerList(string input, string args, int top)
        {
            return GetBaseInfoList<Farmer>(input, args, top);
        }
        [Rpc(RpcFlags.None)]
        public static List<WordPair> GetHogGradeList(string input, string args, int top)
        {
            return GetBaseInfoList<HogGrade>(input, args, top);
        }
        [Rpc(RpcFlags.None)]
        public static List<WordPair> GetLiveColonyHouseList(string input, string args, int top)
        {
            return GetBaseInfoList<LiveColonyHouse>(input, args, top);
        }
        /// <summary>
        /// 获取白条猪渠道列表
        /// </summary>
        /// <param name="input"></param>
        /// <param name="args"></param>
        /// <param name="top"></param>
        /// <returns></returns>
        [Rpc(RpcFlags.None)]
        public static List<WordPair> GetWhiteBarList(string input, string args, int top)
        {
            return GetBaseInfoList<WhiteBar>(input, args, top);
        }

        /// <summary>
        /// 获取违禁药
        /// </summary>
        /// <returns></returns>
        [Rpc(RpcFlags.None)]
        public static List<Sanction> GetSanctionList()
        {
            var dmo = new DmoQuery(typeof(Sanction));
            // Returns full Sanction entities, unfiltered, as objects for the RPC layer to
            // serialize, rather than as JSON text.
            return dmo.EExecuteList().Cast<Sanction>().ToList();
        }

        /// <summary>
        /// 获取畜种
        /// </summary>
        /// <returns></returns>
        [Rpc(RpcFlags.None)]
        public static string GetLivestock()
        {
            // Selects four columns ordered by SortNum and reads each row as a typed tuple of long,
            // string, short and string, so the column types must match these generic arguments.
            var list = new DQueryDom(new JoinAlias(typeof(Livestock)))
            {
                Columns = { DQSelectColumn.Field("ID"), DQSelectColumn.Field("Name"), DQSelectColumn.Field("Technics"), DQSelectColumn.Field("Shortcut") },
                OrderBy = { Expressions = { DQOrderByExpression.Create("SortNum") } }
            }.EExecuteList<long, string, short, string>()
             .Select(x => new CTuple<long, string, short, string>(x.Item1, x.Item2, x.Item3, x.Item4))
             .ToList();
            // The CTuple values built above are what the shared JavaScriptSerializer writes out.
            return serializer.Serialize(list);
        }
        /// <summary>
        /// 获取品种
        /// </summary>
        /// <returns></returns>
        [Rpc(RpcFlags.None)]
        public static List<WordPair> GetLiveVarietiesList(string input, string args, int top)
        {
            return GetBaseInfoList<LiveVarieties>(input, args, top);
        }

        #region 增删改
        [Rpc(RpcFlags.IsNotMonitored)]
        public static int UpdateOrInsertFarmer(Farmer farmer)
        {
            // Returns 1 whatever the helper did; a failure shows up only as an exception from the
            // session.
            UpdateBaseInfo(farmer);
            return 1;
        }
        [Rpc(RpcFlags.IsNotMonitored)]
        public static int UpdateOrInsertCar(Car car)
        {
            UpdateBaseInfo(car);
            return 1;
        }
        [Rpc(RpcFlags.IsNotMonitored)]
        public static int UpdateOrInsertSupplier(Supplier supplier)
        {
            UpdateBaseInfo(supplier);
            return 1;
        }

        [Rpc(RpcFlags.IsNotMonitored)]
        public static int DeleteFarmer(long id)
        {
            // Returns 1 even when no row has that ID, because the affected-row count is never
            // read.
            DeleteBaseInfo<Farmer>(id);
            return 1;
        }
        [Rpc(RpcFlags.IsNotMonitored)]
        public static int DeleteCar(long id)
        {
            DeleteBaseInfo<Car>(id);
            return 1;
        }
        [Rpc(RpcFlags.IsNotMonitored)]
        public static int DeleteSupplier(long id)
        {
            DeleteBaseInfo<Supplier>(id);
            return 1;
        }
        #endregion

        private static void UpdateBaseInfo<T>(T entity) where T : global::QUASALIA.B3ClientService.BO.BaseInfo, new()
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                // One AddUpdateOrInsert call serves both new and existing entities; Commit follows
                // in the same using block, so an exception before it leaves Commit unreached.
                session.AddUpdateOrInsert(entity);
                session.Commit();
            }
        }
        private static void DeleteBaseInfo<T>(long id) where T : global::QUASALIA.B3ClientService.BO.BaseInfo, new()
        {
            using (IDmoSessionWithTransaction session = Dmo.NewSession())
            {
                // Deletes by ID with a single delete statement instead of loading the entity
                // first.
                var dmo = new DQDeleteDom(typeof(T));
                dmo.Where.Conditions.Add(DQCondition.EQ("ID", id));
                session.ExecuteNonQuery(dmo);
                session.Commit();
            }
        }
    }
}
