using QUASALIA.B3Frameworks.BO;
using QUASALIA.B3Frameworks.Exceptions;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using Forks.EnterpriseServices.SqlDoms;
using Forks.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using FendaVan.WebPluginFramework;

namespace QUASALIA.B3Frameworks.Utils
{
    public static class InnerBLUtil
    {
        public static IList<TReturn> GetFieldList<TDmo, TReturn>(IDmoSession session,
            Action<DQueryDom> filter,
            string selectField)
        {
            // Builds a single-column query over TDmo; the caller's filter runs before the column
            // is added, so it should only add conditions, joins or ordering, not columns, or the
            // result will have extra columns next to selectField.
            DQueryDom dq = new DQueryDom(new JoinAlias(typeof(TDmo)));
            filter(dq);

            dq.Columns.Add(DQSelectColumn.Field(selectField));
            return dq.EExecuteList<TReturn>(session);
        }

        /// <summary>
        /// True when at least one TDmo row matches every name/value pair, combined with AND. With
        /// no pairs there is no condition, so this only checks whether the table holds any row.
        /// </summary>
        public static bool ExistsDmo<T>(IDmoSession session, params Tuple<string, object>[] nameValueList)
        {
            DQueryDom dq = new DQueryDom(new JoinAlias(typeof(T)));
            dq.Range = SelectRange.Top(1);
            // The constant column keeps the query from reading real fields; only whether a row
            // comes back matters.
            dq.Columns.Add(DQSelectColumn.Create(DQExpression.Snippet<int>("1"), "Column1"));
            foreach (Tuple<string, object> entry in nameValueList)
            {
                dq.Where.Conditions.Add(DQCondition.EQ(entry.Item1, entry.Item2));
            }
            using (IDQDataReader reader = session.ExecuteReader(dq))
            {
                return reader.Read();
            }
        }

        /// <summary>
        /// True when another row of T, with a different ID, has the same values as dmo in every
        /// listed field. This is a duplicate check that leaves out dmo itself, so it also works on
        /// a record that is already saved.
        /// </summary>
        public static bool ExistsDmo<T>(IDmoSession session, T dmo, params string[] fields) where T : Base
        {
            DmoInfo dmoInfo = DmoInfo.Get(typeof(T));
            DQueryDom dq = new DQueryDom(new JoinAlias(typeof(T)));
            dq.Range = SelectRange.Top(1);
            dq.Columns.Add(DQSelectColumn.Create(DQExpression.Snippet<int>("1"), "Column1"));
            dq.Where.Conditions.Add(DQCondition.InEQ("ID", dmo.ID));
            foreach (var field in fields)
            {
                // Field values are read from dmo through DmoInfo, so each name must be a mapped
                // field of T or the lookup fails.
                dq.Where.Conditions.Add(DQCondition.EQ(field, dmoInfo.Fields[field].GetValue(dmo)));
            }
            using (IDQDataReader reader = session.ExecuteReader(dq))
            {
                return reader.Read();
            }
        }

        /// <summary>
        /// Reads one column from the first row that matches all the pairs. When no row matches and
        /// ignoreNotInDbError is set, it returns default(TReturn), which is only allowed when
        /// TReturn can hold null.
        /// </summary>
        public static TReturn GetDmoProperty<TReturn>(this IDmoSession session, Type type,
            string propertyName, bool ignoreNotInDbError, params Tuple<string, object>[] parameters)
        {
            DQueryDom dq = new DQueryDom(new JoinAlias(type));
            dq.Columns.Add(DQSelectColumn.Field(propertyName));
            dq.Range = SelectRange.Top(1);
            foreach (Tuple<string, object> entry in parameters)
            {
                dq.Where.Conditions.Add(DQCondition.EQ(entry.Item1, entry.Item2));
            }
            using (IDQDataReader reader = session.ExecuteReader(dq))
            {
                if (!reader.Read())
                {
                    if (ignoreNotInDbError)
                    {
                        TReturn r = default(TReturn);
                        // A non-null default means TReturn is a non-nullable value type such as
                        // int; returning 0 or false would hide the missing row, so this throws.
                        // Use int? and similar types to get null back.
                        if (r != null)
                        {
                            throw new Exception("返回对象的类型不能表示空值");
                        }
                        return r;
                    }
                    else
                    {
                        throw new Exception("对象在数据库中已不存在");
                    }
                }
                else
                {
                    // A direct cast: a DBNull column value or a database type that differs from
                    // TReturn will throw here.
                    return (TReturn)reader[0];
                }
            }
        }

        /// <summary>
        /// This overload tolerates a missing row, so callers get null rather than an exception.
        /// </summary>
        public static TReturn GetDmoProperty<TReturn>(this IDmoSession session, Type type,
            string propertyName, params Tuple<string, object>[] parameters)
        {
            return GetDmoProperty<TReturn>(session, type, propertyName, true, parameters);
        }

        /// <summary>
        /// Optimistic concurrency: the update only matches when the row still has the RowVersion
        /// held in memory. Zero affected rows means another session changed or deleted the row, and
        /// DmoChangedException is raised.
        /// </summary>
        public static void UpdateEntityProperty<TDmo>(IDmoSession session,
                TDmo dmo, string property, object value) where TDmo : Entity
        {
            DQUpdateDom dugd = new DQUpdateDom(typeof(TDmo));
            dugd.Columns.Add(new DQUpdateColumn(property, value));
            dugd.Columns.Add(new DQUpdateColumn("RowVersion", dmo.RowVersion + 1));
            dugd.Where.Conditions.Add(DQCondition.EQ("ID", dmo.ID));
            dugd.Where.Conditions.Add(DQCondition.EQ("RowVersion", dmo.RowVersion));
            session.ExecuteNonQuery(dugd);
            int count = session.EGetRowCount();
            bool changed = (count == 0);
            if (changed)
            {
                throw new DmoChangedException(dmo);
            }
            // The in-memory version is bumped only after the update succeeded, so dmo matches the
            // database for its next versioned update.
            dmo.RowVersion += 1;
        }

        public static TReturn GetDmoProperty<T, TReturn>(this IDmoSession session,
            string propertyName, params Tuple<string, object>[] parameters)
        {
            Type dmoType = typeof(T);
            return GetDmoProperty<TReturn>(session, dmoType, propertyName, parameters);
        }

        public static TReturn GetDmoProperty<T, TReturn>(this IDmoSession session,
            string propertyName, bool ignoreNotInDbError, params Tuple<string, object>[] parameters)
        {
            Type dmoType = typeof(T);
            return GetDmoProperty<TReturn>(session, dmoType, propertyName, ignoreNotInDbError, parameters);
        }

        /// <summary>
        /// Because this uses the tolerant overload, a missing ID returns null for reference or
        /// nullable types and throws for non-nullable value types.
        /// </summary>
        public static TReturn GetDmoPropertyByID<TReturn>(this IDmoSession session,
            Type type, string propertyName, long dmoID)
        {
            return GetDmoProperty<TReturn>(session, type, propertyName,
                new Tuple<string, object>("ID", dmoID));
        }

        public static TReturn GetDmoPropertyByID<TDmo, TReturn>(this IDmoSession session,
            string propertyName, long dmoID)
        {
            return GetDmoPropertyByID<TReturn>(session, typeof(TDmo), propertyName, dmoID);
        }

        /// <summary>
        /// Throws errorMessage unless the stored value equals propertyValue. A missing row returns
        /// null, which never equals the non-null expected value, so a missing row also fails the
        /// check.
        /// </summary>
        public static void AssertDmoProperty<TProperty>(IDmoSession session,
            Type dmoType, TProperty propertyValue, string propertyName, long dmoID,
            string errorMessage)
        {
            PCheck.IsNotNull(propertyValue);
            TProperty value = GetDmoPropertyByID<TProperty>(session, dmoType,
                propertyName, dmoID);
            if (!propertyValue.Equals(value))
            {
                throw new ApplicationException(errorMessage);
            }
        }

        public static void AssertDmoProperty<TDmo, TProperty>(IDmoSession session,
            TProperty propertyValue, string propertyName, long dmoID,
            string errorMessage)
        {
            AssertDmoProperty<TProperty>(session, typeof(TDmo), propertyValue,
                propertyName, dmoID, errorMessage);
        }

        /// <summary>
        /// Checks for a name clash. A new record (ID 0 or less) is compared with every row; a saved
        /// one is compared with every row except itself.
        /// </summary>
        public static bool ExistsSameName<TDmo>(IDmoSession session, TDmo dmo) where TDmo : BaseInfo
        {
            DQueryDom dq = new DQueryDom(new JoinAlias(typeof(TDmo)));
            if (dmo.ID > 0)
            {
                dq.Where.Conditions.Add(DQCondition.InEQ("ID", dmo.ID));
            }
            dq.Where.Conditions.Add(DQCondition.EQ("Name", dmo.Name));

            dq.Range = SelectRange.Top(1);
            dq.Columns.Add(DQSelectColumn.Create(DQExpression.Snippet<int>("1"), "Column1"));
            return session.ExecuteScalar(dq) != null;
        }
        
        /// <summary>
        /// Like ExistsSameName, but names only clash inside the same Domain_ID.
        /// </summary>
        public static bool ExistsDomainSameName<TDmo>(IDmoSession session, TDmo dmo)
            where TDmo : BaseInfo,IWithinDomain
        {
            DQueryDom dq = new DQueryDom(new JoinAlias(typeof(TDmo)));
            if (dmo.ID > 0)
            {
                dq.Where.Conditions.Add(DQCondition.InEQ("ID", dmo.ID));
            }
            dq.Where.Conditions.Add(DQCondition.EQ("Domain_ID", dmo.Domain_ID));
            dq.Where.Conditions.Add(DQCondition.EQ("Name", dmo.Name));

            dq.Range = SelectRange.Top(1);
            dq.Columns.Add(DQSelectColumn.Create(DQExpression.Snippet<int>("1"), "Column1"));
            return session.ExecuteScalar(dq) != null;
        }

        /// <summary>
        /// GetSingleDmo(session,new Tuple<string, object>("Name",name),new Tuple<string,object>("Domain_ID",domainID));
        /// </summary>
        public static T GetSingleDmo<T>(this IDmoSession session,
            params Tuple<string, object>[] parameters)
        {
            // Returns the first matching object, or null when there is no match, going by the cast
            // of ExecuteScalar. With several matches, which one comes back is not fixed, because
            // the query has no ordering.
            DmoQuery dq = new DmoQuery(typeof(T));
            dq.Range = SelectRange.Top(1);
            if (parameters.Length == 0)
            {
                throw new Exception("GetSingleDmo至少一个参数");
            }
            else
            {
                foreach (Tuple<string, object> entry in parameters)
                {
                    dq.Where.Conditions.Add(DQCondition.EQ(entry.Item1,
                        entry.Item2));
                }
            }
            return (T)session.ExecuteScalar(dq);
        }


        /// <summary>
        /// When fields are given, only those columns are loaded into a fresh T and every other
        /// property keeps its default. Each name must be both a query field and a public settable
        /// property of T.
        /// </summary>
        public static T GetSingleDmo<T>(this IDmoSession session,
            string property, object value,
            params string[] fields)
        {
            if (fields.Length == 0)
            {
                DmoQuery dq = new DmoQuery(typeof(T));
                dq.Where.Conditions.Add(DQCondition.EQ(property, value));
                dq.Range = SelectRange.Top(1);
                return (T)session.ExecuteScalar(dq);
            }
            else
            {
                DQueryDom dq = new DQueryDom(new JoinAlias(typeof(T)));
                dq.Where.Conditions.Add(DQCondition.EQ(property, value));
                foreach (var s in fields)
                {
                    dq.Columns.Add(DQSelectColumn.Field(s));
                }
                Type dmoType = typeof(T);
                using (IDQDataReader reader = session.ExecuteReader(dq))
                {
                    if (reader.Read())
                    {
                        T ret = Activator.CreateInstance<T>();
                        int index = 0;
                        foreach (var s in fields)
                        {
                            // Column order follows fields order, which lets reader[index] line up
                            // with the property being set.
                            dmoType.GetProperty(s).SetValue(ret, reader[index++], null);
                        }
                        return ret;
                    }
                    else
                    {
                        return default(T);
                    }
                }
            }
        }

        /// <summary>
        /// Makes one partially filled T per row. The action must not add select columns, since
        /// values are mapped to properties by position, starting at column 0.
        /// </summary>
        public static IList<T> GetPartialFieldsDmoList<T>(IDmoSession session,
            Action<DQueryDom> action, params string[] fields)
        {
            var ret = new List<T>();
            DQueryDom dq = new DQueryDom(new JoinAlias(typeof(T)));
            action(dq);
            foreach (var fieldName in fields)
            {
                dq.Columns.Add(DQSelectColumn.Field(fieldName));
            }
            Type dmoType = typeof(T);
            List<System.Reflection.PropertyInfo> pis =
                fields.Select(item => dmoType.GetProperty(item)).ToList();
            using (IDQDataReader reader = session.ExecuteReader(dq))
            {
                while (reader.Read())
                {
                    T entry = Activator.CreateInstance<T>();
                    int index = 0;
                    foreach (var pi in pis)
                    {
                        pi.SetValue(entry, reader[index++], null);
                    }
                    ret.Add(entry);
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes the listed fields from dmo, with the same RowVersion check as
        /// UpdateEntityProperty. ID and RowVersion are skipped so a caller cannot overwrite the key
        /// or the version used by the guard.
        /// </summary>
        public static void UpdateEntityProperties<T>(this IDmoSession session,
    T dmo, params string[] fields) where T : Entity
        {
            DmoInfo dmoInfo = DmoInfo.Get(typeof(T));
            DQUpdateDom dq = new DQUpdateDom(typeof(T));
            dq.Where.Conditions.Add(DQCondition.EQ("ID", dmo.ID));
            dq.Where.Conditions.Add(DQCondition.EQ("RowVersion", dmo.RowVersion));
            for (int i = 0; i < fields.Length; ++i)
            {
                string fieldName = fields[i];
                if (fieldName == "ID" || fieldName == "RowVersion")
                {
                    continue;
                }
                dq.Columns.Add(new DQUpdateColumn(fieldName, dmoInfo.Fields[fieldName].GetValue(dmo)));
            }
            // With no other fields this still bumps RowVersion, so it works as a touch that
            // detects conflicts.
            dq.Columns.Add(new DQUpdateColumn("RowVersion", dmo.RowVersion + 1));
            session.ExecuteNonQuery(dq);
            bool changed = session.EGetRowCount() == 0;
            if (changed)
            {
                throw new DmoChangedException(dmo);
            }
            dmo.RowVersion += 1;
        }

        /// <summary>
        /// Throws when any entity with a foreign key to dmo references dmo.ID, so a record in use
        /// cannot be deleted.
        /// </summary>
        public static void EnsureDmoNotIsUsed<T>(IDmoSession session, T dmo) where T : Entity
        {
            var refs = TypeUtil.GetEntityReferenceInfos(dmo);
            foreach (var refInfo in refs)
            {
                //ID列直接跳过
                if (refInfo.ForeignKey == "ID") continue;
                //同类型下级跳过
                if (refInfo.EntityType.Name.StartsWith(
                    refInfo.ForeignKey.Substring(0, refInfo.ForeignKey.Length - 2))) continue;
                DQueryDom dq = new DQueryDom(new JoinAlias(refInfo.EntityType));
                dq.Range = SelectRange.Top(1);
                dq.Columns.Add(DQSelectColumn.Field(refInfo.ForeignKey));
                dq.Where.Conditions.Add(DQCondition.EQ(refInfo.ForeignKey, dmo.ID));
                var value = session.ExecuteScalar(dq);
                if (value != null)
                {
                    // A row of the same type whose key value equals its own ID is a
                    // self-reference, not a real use.
                    if (typeof(T) == refInfo.EntityType && dmo.ID.Equals(value))
                    {
                        continue;
                    }
                    else
                    {
                        throw new ApplicationException(
    Forks.EnterpriseServices.DataForm.DFInfo.Get(refInfo.EntityType).LogicName +
                        " No." + value + "使用了该对象，不能执行此操作。");
                    }
                }
            }
        }
    }
}
