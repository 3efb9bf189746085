/*
 * Limits queries to the plate the current user is viewing and keeps track of that plate. Whether
 * plates are supported is decided once per process; when they are not, CurrentPlateID is 0 and no
 * filter is added. Each user's Plate is looked up once per UserTag and cached: from WpfUser in the
 * main system, or by a remote call from a subsystem. SelectPlate changes the cached object, so
 * AddPlateLimit and CheckPlateSupport see the switch on later calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;

namespace FendaVan.WebPluginFramework
{
    public static class PlateManager
    {
        /// <summary>
        /// 通用的增加板块限制
        /// 如果所有板块，就什么都不加
        /// 如果只是本板块，就加上板块的限制条件
        /// 如果总部，什么都不加
        /// </summary>
        public static void AddPlateLimit(DmoQuery query)
        {
            // 不支持板块，直接返回
            if (!PlateEnabled)    return;

            AddPlateLimit(query, CurrentPlateID);
        }
        
        /// <summary>
        /// 通用的增加板块限制
        /// 如果所有板块，就什么都不加
        /// 如果只是本板块，就加上板块的限制条件
        /// 如果总部，什么都不加
        /// </summary>
        public static void AddPlateLimit(DmoQuery query,long plateID)
        {
            // 如果是普通用户，就是加入板块的限制条件
            if (plateID > 0)
            {
                // 本板块或者通用数据
                query.Where.Conditions.Add(DQCondition.Or(
                    DQCondition.EQ("Plate_ID", plateID),
                    DQCondition.LessThan(DQExpression.Field("Plate_ID"), DQExpression.ConstValue(0))));
            }
            // 如果是总部管理员，可以查看所有数据
            else if (plateID < 0)
            {
                // 总部只能看到自己的数据
                query.Where.Conditions.Add(
                    DQCondition.EQ("Plate_ID", plateID));
            }
        }

        /// <summary>
        /// 通用的增加板块限制
        /// 如果所有板块，就什么都不加
        /// 如果只是本板块，就加上板块的限制条件
        /// 如果总部，什么都不加
        /// </summary>
        public static DQueryDom AddPlateLimit(DQueryDom query, JoinAlias alias = null)
        {
            if (!PlateEnabled)
            {
                return query;
            }

            AddPlateLimit(query, CurrentPlateID,alias);
            return query;
        }

        /// <summary>
        /// 通用的增加板块限制
        /// 如果所有板块，就什么都不加
        /// 如果只是本板块，就加上板块的限制条件
        /// 如果总部，什么都不加
        /// </summary>
        public static DQueryDom AddPlateLimit(DQueryDom query, long plateID,JoinAlias alias = null)
        {
            // Without an alias, fields are qualified by the query's root source. A positive
            // plateID admits rows of that plate or with a negative Plate_ID (shared rows); a
            // negative plateID admits only that exact value; 0 adds nothing. For example, 5
            // matches Plate_ID 5 and -1 but not 3 or 0, while -2 matches only -2. The DmoQuery
            // overload applies the same rule to unqualified fields.
            alias = alias ?? query.From.RootSource.Alias;

            // 如果是普通用户，就是加入板块的限制条件
            if (plateID > 0)
            {
                // 本板块或者通用数据
                query.Where.Conditions.Add(DQCondition.Or(
                    DQCondition.EQ(alias, "Plate_ID", plateID),
                    DQCondition.LessThan(DQExpression.Field(alias,"Plate_ID"), DQExpression.ConstValue(0))));
            }
            // 如果是总部管理员，可以查看所有数据
            else if (plateID < 0)
            {
                // 总部只能看到自己的数据
                query.Where.Conditions.Add(
                    DQCondition.EQ(alias, "Plate_ID", plateID));
            }

            return query;
        }

        public static void CheckPlateSupport(Type type)
        {
            // A plate of 0 (plates off, or a user viewing all plates) may use any type; any other
            // plate needs a type that implements IPlateSupport.
            if (CurrentPlateID == 0) return;
            if (!(typeof(IPlateSupport).IsAssignableFrom(type)))
            {
                throw new Exception("当前访问不支持板块，只有总部用户可以访问");
            }
        }

        /// <summary>
        /// Computed on first use and kept for the life of the process. It is false during
        /// maintenance startup, when feature "System.0002" is disabled, or when no plugin named
        /// Frameworks is loaded.
        /// </summary>
        static Lazy<bool> mPlateEnabled = new Lazy<bool>(() =>
        {
            // 升级和维护中不用判断
            if ((Wpf.StartUpType & StartUpType.Maintains) == StartUpType.Maintains)
                return false;

            if (!FeatureUtil.Enabled("System.0002")) return false;

            return PluginManager.Current.Plugins.Any(p => p.Name == "Frameworks");
        });

        /// <summary>
        /// 判断板块是否授权
        /// </summary>
        public static bool PlateEnabled
        {
            get { return mPlateEnabled.Value; }
        }
        
        /// <summary>
        /// 当前用户的板块
        /// </summary>
        static ConcurrentDictionary<Guid, Plate> mUserPlateCache = new ConcurrentDictionary<Guid, Plate>();

        /// <summary>
        /// 当前用户正在显示的板块ID。
        /// </summary>
        public static long CurrentPlateID
        {
            get
            {
                if (!PlateEnabled) return 0;

                return GetUserPlate().CurrentPlateID;
            }
        }

        /// <summary>
        /// 当前板块的名称。
        /// </summary>
        public static string CurrentPlateName
        {
            get
            {
                if (!PlateEnabled) return "板块管理未授权";
                return GetUserPlate().CurrentPlateName;
            }
        }

        internal static Plate GetUserPlate()
        {
            // Entries are cached per UserTag and this class never removes them, so a user's plate
            // is read once per process. The same Plate object is returned on every call, which is
            // what lets a change made by SelectPlate persist.
            var tag = BLContext.User.UserTag;
            Plate plate;
            // 有缓存，就直接返回
            if (mUserPlateCache.TryGetValue(tag, out plate))
            {
                return plate;
            }

            // 没有缓存，就计算然后再加入缓存
            plate = GetUserPlateBySystem();
            // If another thread added this tag first, TryAdd keeps that entry, and this call still
            // returns the plate it computed itself.
            mUserPlateCache.TryAdd(tag, plate);
            return plate;
        }

        private static Plate GetUserPlateBySystem()
        {
            // 当前是子系统的时候，就走RemoteBL
            if (Wpf.SubSystem != "MainSystem")
            {
                return GetUserPlateInChildSystem();
            }
            // 当前是主系统的时候，就查WpfUser
            else
            {
                return GetUserPlateInMainSystem();
            }
        }

        private static Plate GetUserPlateInChildSystem()
        {
            // Any subsystem other than MainSystem asks the main system over RemoteBL and reads the
            // plate from the "Result" entry.
            var ds = new DomainSpace();
            var uri = "/MainSystem/Main/GetUserPlate";
            RemoteBL.Call(uri, ds);
            return ds.As<Plate>("Result");
        }

        private static Plate GetUserPlateInMainSystem()
        {
            // 获取当前板块
            var name = BLContext.User.Name;
            var query = new DQueryDom(new JoinAlias(typeof(WpfUser)));
            query.Where.Conditions.Add(DQCondition.EQ("Name", name));
            query.Columns.Add(DQSelectColumn.Field("Plate_ID"));
            query.Range = Forks.EnterpriseServices.SqlDoms.SelectRange.Top(1);
            // Reads the Plate_ID of the first WpfUser whose Name matches the signed-in user.
            var currentPlateID = query.EExecuteScalar<long>();

            using (var session = Dmo.NewSession())
            {
                var plate = (Plate)session.Load(new DmoIdentity(typeof(Plate), currentPlateID));

                if (plate == null)
                {
                    // A missing plate is accepted only for ID 0, which gets an unsaved Plate named
                    // 所有 with ID 0; any other missing ID throws.
                    if (currentPlateID == 0)
                    {
                        plate = new Plate {Name = "所有"};
                    }
                    else
                    {
                        throw new Exception(string.Format("未能在系统{0}中发现ID是{1}的板块", Wpf.SubSystem, currentPlateID));
                    }
                }

                // The plate being shown starts out equal to the user's own plate.
                plate.CurrentPlateID = plate.ID;
                plate.CurrentPlateName = plate.Name;
                return plate;
            }
        }

        /// <summary>
        /// 设置板块
        /// </summary>
        internal static void SelectPlate(Plate currentPlate)
        {
            // 不能不让板块是0的用户切换板块
            var plate = GetUserPlate();
            // Only users whose own plate ID is 0 may switch. Afterwards CurrentPlateID returns the
            // chosen ID for every later call with the same UserTag, while ID stays 0, so the user
            // can switch again.
            if (plate.ID != 0)
            {
                throw new Exception("非总部用户不能切换板块");
            }

            plate.CurrentPlateID = currentPlate.ID;
            plate.CurrentPlateName = currentPlate.Name;
        }
    }

    [BOClass]
    [DFClass]
    [LogicName("板块")]
	[KeyField("ID", KeyGenType.Guid)]
    [Serializable]
    public class Plate
    {
        /// <summary>
        /// The two Current properties hold the plate being shown, which SelectPlate may change; ID
        /// and Name stay the user's own plate.
        /// </summary>
        [NonDmoProperty]
        public long CurrentPlateID
        {
            get { return mCurrentPlateID; }
            set { mCurrentPlateID = value; }
        }
		long mCurrentPlateID;

        [NonDmoProperty]
        public string CurrentPlateName
        {
            get { return mCurrentPlateName; }
            set { mCurrentPlateName = value; }
        }
		string mCurrentPlateName;

        public long ID { get; set; }

        [LogicName("名称")]
        public string Name { get; set; }
    }
}
