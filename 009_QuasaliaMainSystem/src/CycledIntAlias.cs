/*
 * Hands out small integers that are unique within a group, and stores a binary-serialized object
 * under each one. RegisteAlias, under a lock, picks the lowest usable number. It skips aliases
 * registered in the last 7 days and any alias the history table shows as issued in the last 24
 * hours. It then removes stale rows with that number, records the issue in CycledIntAliasHistory,
 * and saves the new row in one session. GetInfo reads the object back by group and alias, and the
 * two Clear overloads delete rows by owner or by number.
 */
using System;
using System.Data;
using Forks.EnterpriseServices;
using Forks.EnterpriseServices.DataDictionary;
using Forks.EnterpriseServices.DataForm;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils.Serialization;
using FendaVan.WebPluginFramework;

namespace Quasalia.MainSystem
{
    [Serializable]
    [BOClass]
    [DFClass]
    [DBIndexType("IDX_MainSystem_CycledIntAlias_Clustered", IndexType.Clustered)]
    [DBIndex("IDX_MainSystem_CycledIntAlias_Clustered", "GroupName", false)]
    public class CycledIntAlias
    {
        [DbColumn(AllowNull = false)]
        public string GroupName { get; set; }

        [DbColumn(AllowNull = false, Index = IndexType.NonClustered)]
        public string DependOn { get; set; }

        public int Alias { get; set; }

        public DateTime Time
        {
            get { return this.mTime; }
            set { this.mTime = value; }
        }

        /// <summary>
        /// Set when the object is built, so a new registration is stamped with the current time.
        /// The 7-day window in RegisteAlias compares against it.
        /// </summary>
        private DateTime mTime = BLContext.Now;

        /// <summary>
        /// Static, so all calls to RegisteAlias in one process run one at a time. Without it, two
        /// callers could compute the same free number.
        /// </summary>
        private static readonly object mLocker = new object();

        /// <summary>
        /// Holds the payload from SerializeUtil.BinSerialize. GetInfo turns it back into an object.
        /// </summary>
        [DbColumn(AllowNull = false, DbType = SqlDbType.Image)]
        public byte[] Info { get; set; }

        /// <summary>
        /// Deletes every alias row with this DependOn in all groups, freeing those numbers for
        /// reuse. History rows stay, so the numbers are still held back for 24 hours.
        /// </summary>
        public static void Clear(string dependOn)
        {
            DQDeleteDom dom = new DQDeleteDom(typeof(CycledIntAlias));
            dom.Where.Conditions.Add(DQCondition.EQ("DependOn", dependOn));
            dom.EExecute();
        }

        /// <summary>
        /// Frees one number in a group by deleting all its rows. Its history entry keeps it out of
        /// use for up to 24 hours.
        /// </summary>
        public static void Clear(string groupName, int alias)
        {
            DQDeleteDom dom = new DQDeleteDom(typeof(CycledIntAlias));
            dom.Where.Conditions.Add(DQCondition.EQ("GroupName", groupName));
            dom.Where.Conditions.Add(DQCondition.EQ("Alias", alias));
            dom.EExecute();
        }

        public static int RegisteAlias(string groupName, string dependOn, object info)
        {
            lock (mLocker)
            {
                var registeItem = new CycledIntAlias();
                registeItem.GroupName = groupName;
                registeItem.DependOn = dependOn;
                registeItem.Info = SerializeUtil.BinSerialize(info);

                // Only aliases stamped since the start of the day 7 days ago count as taken. Older
                // rows do not block their number, which is how numbers cycle back into use.
                var query = new DQueryDom(
                    new JoinAlias(typeof(CycledIntAlias)));
                query.Where.Conditions.Add(DQCondition.EQ("GroupName", groupName));
                query.Columns.Add(DQSelectColumn.Field("Alias"));
                query.Where.Conditions.Add(
                    DQCondition.GreaterThanOrEqual("Time",
                    BLContext.Today.AddDays(-7)));
                query.OrderBy.Expressions.Add(DQOrderByExpression.Create("Alias"));

                // Aliases this group was given in the last 24 hours, per the history table. A gap
                // below the highest live alias is skipped if its number is in this set.
                var recentlyUsed = new DQueryDom(new JoinAlias(typeof(CycledIntAliasHistory)));
                recentlyUsed.Where.Conditions.Add(DQCondition.GreaterThanOrEqual("Time", BLContext.Now.AddHours(-24)));
                recentlyUsed.Where.Conditions.Add(DQCondition.EQ("GroupName", groupName));
                recentlyUsed.Columns.Add(DQSelectColumn.Field("Alias"));
                recentlyUsed.Distinct = true;
                var recentlyUsedAliases = recentlyUsed.EExecuteList<int>().EToHashSet();

                // Walks the live aliases in ascending order and stops at the first gap that is not
                // recently used. Example: live 1, 2, 5 with 3 recent. Number goes 2, then 3; at 5,
                // 3 is recent, so number becomes 6. With no live rows the result is 1.
                int number = 1;
                // The conflict delete and both inserts share this session and commit together.
                using (var session = Dmo.NewSession(0, SessionBehaviors.None,
                    IsolationLevel.ReadCommitted))
                {
                    using (var reader = session.ExecuteReader(query))
                    {

                        while (reader.Read())
                        {
                            int currentNumber = (int)reader[0];
                            if (number < currentNumber
                                && !recentlyUsedAliases.Contains(number))
                            {
                                break;
                            }
                            else
                            {
                                number = currentNumber + 1;
                            }
                        }
                    }

                    registeItem.Alias = number;

                    //清除与新增冲突的记录
                    var delDom = new DQDeleteDom(typeof(CycledIntAlias));
                    delDom.Where.Conditions.Add(DQCondition.EQ("GroupName", registeItem.GroupName));
                    delDom.Where.Conditions.Add(DQCondition.EQ("Alias", registeItem.Alias));
                    session.ExecuteNonQuery(delDom);

                    //插入高频表
                    var history = new CycledIntAliasHistory();
                    history.GroupName = registeItem.GroupName;
                    history.Alias = registeItem.Alias;
                    history.Time = registeItem.Time;
                    session.Insert(history);

                    session.Insert(registeItem);
                    session.Commit();
                }
                return registeItem.Alias;
            }
        }

        /// <summary>
        /// Returns null when no row matches the group and alias or its Info is null. Otherwise it
        /// returns the deserialized object of the first match.
        /// </summary>
        public static object GetInfo(string groupName, int alias)
        {
            var dom = new DQueryDom(new JoinAlias(typeof(CycledIntAlias)));
            dom.Where.Conditions.Add(DQCondition.EQ("GroupName", groupName));
            dom.Where.Conditions.Add(DQCondition.EQ("Alias", alias));
            dom.Columns.Add(DQSelectColumn.Field("Info"));
            dom.Range = SelectRange.Top(1);
            var info = dom.EExecuteScalar<byte[]>();
            if (info == null)
            {
                return null;
            }
            return SerializeUtil.BinDeserialize(info);
        }
    }
}
