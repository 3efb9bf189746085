/*
 * Extension helpers for the DomainObjects2 DQuery data layer, plus reflection, collection, string,
 * WebForms control and view state helpers. Most query helpers come in pairs: one takes an
 * IDmoSession the caller owns, and the other opens a session with Dmo.NewSession, delegates to the
 * first and disposes the session before returning. Row readers map result columns to tuple items
 * or properties by position, so the select list order must match the type arguments or field
 * names. The insert, update and delete executors each open a session, run one statement and commit
 * it, so they cannot share a transaction with other work. The join helpers add joins to the
 * query's From clause and return the new alias for use in later columns and conditions.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using Forks.EnterpriseServices.DomainObjects2;
using Forks.EnterpriseServices.DomainObjects2.DQuery;
using System.Linq;
using System.Web.UI;
using System.Data;
using FendaVan.WebControls2;
using Forks.Utils;
using Forks.EnterpriseServices.SqlDoms;
using Forks.EnterpriseServices.DataForm;
using Forks.Utils.Collections;
using System.Reflection;
namespace FendaVan.WebPluginFramework
{
    public static class Extensions
    {
        public static short EGetDmoTypeID(this Type type)
        {
            return DmoTypeIDAttribute.GetID(type);
        }
        public static IList<T2> EToList<T1, T2>(this IList<T1> inputs, Func<T1, T2> converter)
        {
            return inputs.Select(converter).ToList();
        }
        /// <summary>
        /// Reads attributes declared on the type itself only (inherit is false), so an attribute
        /// placed on a base class is not found and this throws; when several match, the first
        /// returned is used.
        /// </summary>
        public static T EGetAttribute<T>(this Type type) where T : Attribute
        {
            object[] attrs = type.GetCustomAttributes(typeof(T), false);
            if (attrs.Length == 0)
                throw new Exception(string.Format("没有在类{0}上定义{1}", type.FullName, typeof(T).Name));
            return attrs[0] as T;
        }
        /// <summary>
        /// Same lookup as EGetAttribute, but returns null instead of throwing when the type lacks
        /// the attribute.
        /// </summary>
        public static T EGetNullableAttribute<T>(this Type type) where T : Attribute
        {
            object[] attrs = type.GetCustomAttributes(typeof(T), false);
            if (attrs.Length == 0)
                return null;
            return attrs[0] as T;
        }
        /// <summary>
        /// Uses its own session and reports whether the reader yields at least one row; it only
        /// advances to the first row, so the remaining rows are never read.
        /// </summary>
        public static bool EExists(this DQueryDom query)
        {
            using(var session = Dmo.NewSession())
            using (var reader = session.ExecuteReader(query))
            {
                return reader.Read();
            }
        }
        /// <summary>
        /// ExecuteScalar返回的数据是对象本身时这个方法才管用
        /// </summary>
        public static object EExecuteScalar(this DQueryDom query, IDmoSession session)
        {
            return session.ExecuteScalar(query);
        }
        public static object EExecuteScalar(this DQueryDom query)
        {
            using (var session = Dmo.NewSession())
            {
                return query.EExecuteScalar(session);
            }
        }
        /// <summary>
        /// Unboxing cast on the raw scalar: the runtime type must be exactly T, so an int column
        /// read as long throws InvalidCastException.
        /// </summary>
        public static T EExecuteScalar<T>(this DQueryDom query, IDmoSession session)
        {
            return (T)query.EExecuteScalar(session);
        }

        public static T EExecuteScalar<T>(this DQueryDom query)
        {
            return (T)query.EExecuteScalar();
        }
        /// <summary>
        /// 不缓存，不处理DBNull
        /// </summary>
        public static T EExecuteScalarNoCache<T>(this DQueryDom query, IDmoSession session)
        {
            using (var reader = session.ExecuteReader(query))
            {
                if (reader.Read())
                    return (T)reader[0];
            }
            return default(T);
        }
        /// <summary>
        /// 不缓存，不处理DBNull
        /// </summary>
        public static T EExecuteScalarNoCache<T>(this DQueryDom query)
        {
            using (var session = Dmo.NewSession())
            {
                return query.EExecuteScalarNoCache<T>(session);
            }
        }

        /// <summary>
        /// ExecuteScalar返回的不是对象本身，而是两个字段
        /// </summary>
        public static Tuple<T1, T2> EExecuteScalar<T1, T2>(this DQueryDom query, IDmoSession session)
        {
            var list = EExecuteList<T1, T2>(query, session);
            if (list.Count == 0)
            {
                return null;
            }
            if (list.Count > 1)
            {
                throw new Exception(string.Format("期望返回1条记录实际返回{0}条", list.Count));
            }

            return list[0];
        }

        public static Tuple<T1, T2> EExecuteScalar<T1, T2>(this DQueryDom query)
        {
            using (var session = Dmo.NewSession())
            {
                return query.EExecuteScalar<T1, T2>(session);
            }
        }

        /// <summary>
        /// Three-column form of the single-row tuple read: zero rows give null, more than one row
        /// throws with the count, and columns 0 to 2 map to Item1 to Item3.
        /// </summary>
        public static Tuple<T1, T2, T3> EExecuteScalar<T1, T2, T3>(this DQueryDom query, IDmoSession session)
        {
            var list = EExecuteList<T1, T2, T3>(query, session);
            if (list.Count == 0)
            {
                return null;
            }
            if (list.Count > 1)
            {
                throw new Exception(string.Format("期望返回1条记录实际返回{0}条", list.Count));
            }

            return list[0];
        }

        public static Tuple<T1, T2, T3> EExecuteScalar<T1, T2, T3>(this DQueryDom query)
        {
            using (var session = Dmo.NewSession())
            {
                return query.EExecuteScalar<T1, T2, T3>(session);
            }
        }

        /// <summary>
        /// Materialises the whole result with EExecuteList in a fresh session, then requires at
        /// most one object: empty gives null, two or more throw. The cast to T throws if the loaded
        /// object is another type.
        /// </summary>
        public static T EExecuteScalar<T>(this DmoQuery query) where T : class
        {
            var list = query.EExecuteList();
            if (list.Count == 0)
            {
                return null;
            }
            if (list.Count > 1)
            {
                throw new Exception("ExecuteScalar返回多个数据");
            }
            return (T)list[0];
        }

        /// <summary>
        /// Reads only column 0 of each row, with an unboxing cast per value, so a DBNull value or a
        /// differently typed column throws InvalidCastException.
        /// </summary>
        public static List<T> EExecuteList<T>(this DQueryDom query, IDmoSession session)
        {
            var result = new List<T>();
            using (var reader = session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    result.Add((T)reader[0]);
                }
            }
            return result;
        }
        public static List<T> EExecuteList<T>(this DQueryDom query)
        {
            using (var session = Dmo.NewSession())
            {
                return query.EExecuteList<T>(session);
            }
        }
        /// <summary>
        /// Fills new TDmo instances from a query rooted at TDmo's own source, which the check on
        /// the root alias enforces. With no field names every field in the DmoInfo is used;
        /// otherwise each name must exist there. When the query has no columns this adds one select
        /// column per field, modifying the caller's query; if it already has columns their count
        /// must equal the field count, and column i is read into field i.
        /// </summary>
        public static List<TDmo> EExecuteDmoList<TDmo>(this DQueryDom query, IDmoSession session, params string[] fields) where TDmo : new()
        {
            Type type = typeof(TDmo);
            PCheck.IsTrue(query.From.RootSource.Alias.DmoSource == DmoInfo.Get(type));

            DmoInfo dmoInfo = DmoInfo.Get(type);
            if (fields.Length == 0)
                fields = dmoInfo.Fields.Select(item => item.Name).ToArray();
            else
            {
                foreach (var field in fields)
                {
                    if (!dmoInfo.Fields.Contains(field))
                    {
                        throw new Exception(string.Format("对象{0}上不存在字段{1}的定义", type.Name, field));
                    }
                }
            }
            if (query.Columns.Count == 0)
            {
                foreach (var field in fields)
                {
                    query.Columns.Add(DQSelectColumn.Field(field));
                }
            }
            else if (!(query.Columns.Count == fields.Length))
            {
                throw new Exception("查询字段数量不匹配");
            }
            // Maps each field's position to its property setter, e.g. fields Name and Age give {0:
            // Name setter, 1: Age setter}, so reader column 0 goes to Name. Each field needs a
            // public property with a public setter on TDmo, and a repeated field name makes
            // ToDictionary throw on the duplicate key.
            var setterByFieldIndex = fields.ToDictionary(item => Array.IndexOf(fields, item), item => type.GetProperty(item).GetSetMethod());

            var result = new List<TDmo>();
            using (IDQDataReader reader = session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    TDmo dmo = new TDmo();
                    result.Add(dmo);
                    foreach (var kvp in setterByFieldIndex)
                    {
                        // Passes the raw reader value to the setter, so a DBNull or a mismatched
                        // column type fails inside the reflection call.
                        kvp.Value.Invoke(dmo, new object[] { reader[kvp.Key] });
                    }
                }
            }
            return result;
        }
        public static List<TDmo> EExecuteDmoList<TDmo>(this DQueryDom query, params string[] fields) where TDmo : new()
        {
            using (var session = Dmo.NewSession())
            {
                return query.EExecuteDmoList<TDmo>(session, fields);
            }

        }

        /// <summary>
        /// Columns 0 and 1 become Item1 and Item2 of each tuple, one tuple per row in reader order.
        /// </summary>
        public static List<Tuple<T1, T2>> EExecuteList<T1, T2>(this DQueryDom query, IDmoSession session)
        {
            var result = new List<Tuple<T1, T2>>();
            using (var reader = session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    var item = new Tuple<T1, T2>((T1)reader[0], (T2)reader[1]);
                    result.Add(item);
                }
            }
            return result;
        }

        public static List<Tuple<T1, T2>> EExecuteList<T1, T2>(this DQueryDom query)
        {
            using (var session = Dmo.NewSession())
            {
                return query.EExecuteList<T1, T2>(session);
            }
        }

        /// <summary>
        /// Same positional mapping as the two-column form, extended to columns 0 to 2.
        /// </summary>
        public static List<Tuple<T1, T2, T3>> EExecuteList<T1, T2, T3>(this DQueryDom query, IDmoSession session)
        {
            var result = new List<Tuple<T1, T2, T3>>();
            using (var reader = session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    var item = new Tuple<T1, T2, T3>((T1)reader[0], (T2)reader[1], (T3)reader[2]);
                    result.Add(item);
                }
            }
            return result;
        }

        public static List<Tuple<T1, T2, T3>> EExecuteList<T1, T2, T3>(this DQueryDom query)
        {
            using (var session = Dmo.NewSession())
            {
                return query.EExecuteList<T1, T2, T3>(session);
            }
        }

        public static List<Tuple<T1, T2, T3, T4>> EExecuteList<T1, T2, T3, T4>(this DQueryDom query)
        {
            using (var session = Dmo.NewSession())
            {
                return query.EExecuteList<T1, T2, T3, T4>(session);
            }
        }

        /// <summary>
        /// Same positional mapping, extended to columns 0 to 3.
        /// </summary>
        public static List<Tuple<T1, T2, T3, T4>> EExecuteList<T1, T2, T3, T4>(this DQueryDom query, IDmoSession session)
        {
            var result = new List<Tuple<T1, T2, T3, T4>>();
            using (var reader = session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    var item = new Tuple<T1, T2, T3, T4>((T1)reader[0], (T2)reader[1], (T3)reader[2], (T4)reader[3]);
                    result.Add(item);
                }
            }
            return result;
        }

        public static List<Tuple<T1, T2, T3, T4, T5>> EExecuteList<T1, T2, T3, T4, T5>(this DQueryDom query)
        {
            using (var session = Dmo.NewSession())
            {
                return query.EExecuteList<T1, T2, T3, T4, T5>(session);
            }
        }
        /// <summary>
        /// Same positional mapping, extended to columns 0 to 4.
        /// </summary>
        public static List<Tuple<T1, T2, T3, T4, T5>> EExecuteList<T1, T2, T3, T4, T5>(this DQueryDom query, IDmoSession session)
        {
            var result = new List<Tuple<T1, T2, T3, T4, T5>>();
            using (var reader = session.ExecuteReader(query))
            {
                while (reader.Read())
                {
                    var item = new Tuple<T1, T2, T3, T4, T5>((T1)reader[0], (T2)reader[1], (T3)reader[2], (T4)reader[3], (T5)reader[4]);
                    result.Add(item);
                }
            }
            return result;
        }
        /// <summary>
        /// The list is returned after the session is disposed, so it holds whatever objects
        /// ExecuteList loaded at that point.
        /// </summary>
        public static IList EExecuteList(this DmoQuery query)
        {
            using (var session = Dmo.NewSession())
            {
                return session.ExecuteList(query);
            }
        }

        /// <summary>
        /// 这个东西与下面的实现不能去除，有一部分情况中，下面的方法直接编译通不过。
        /// </summary>
        public static void EFieldInList(this IList<IDQExpression> conditions, string field, IList values)
        {
            conditions.EFieldInList(DQExpression.Field(field), values);
        }

        /// <summary>
        /// Wraps each value as a literal expression and appends one IN condition to the list, e.g.
        /// values {1, 2, 3} give field IN (1, 2, 3).
        /// </summary>
        public static void EFieldInList(this IList<IDQExpression> conditions, IDQExpression field, IList values)
        {
            IDQExpression[] colArray = new IDQExpression[values.Count];
            for (int i = 0; i < values.Count; i++)
                colArray[i] = DQExpression.Value(values[i]);
            conditions.Add(DQCondition.InList(field, colArray));
        }
        /// <summary>
        /// Runs the delete in its own session and commits right away; an exception from
        /// ExecuteNonQuery skips the commit.
        /// </summary>
        public static void EExecute(this DQDeleteDom delete)
        {
            using (var session = Dmo.NewSession())
            {
                session.ExecuteNonQuery(delete);
                session.Commit();
            }
        }

        /// <summary>
        /// Same single-statement, commit-immediately pattern as the delete executor.
        /// </summary>
        public static void EExecute(this DQUpdateDom update)
        {
            using (var session = Dmo.NewSession())
            {
                session.ExecuteNonQuery(update);
                session.Commit();
            }
        }
        /// <summary>
        /// Same single-statement, commit-immediately pattern as the delete executor.
        /// </summary>
        public static void EExecute(this DQInsertSelectDom insertSelect)
        {
            using (var session = Dmo.NewSession())
            {
                session.ExecuteNonQuery(insertSelect);
                session.Commit();
            }
        }
        /// <summary>
        /// A missing key gives default(T); a present key is cast directly, so a null value with a
        /// value-type T throws NullReferenceException and a wrongly typed value throws
        /// InvalidCastException.
        /// </summary>
        public static T EGetDefault<T>(this IDictionary<string, object> dict, string key)
        {
            if (!dict.ContainsKey(key))
                return default(T);
            return (T)dict[key];
        }
        /// <summary>
        /// Splits on spaces and commas and drops empty pieces, e.g. "a, b  c" gives ["a", "b",
        /// "c"]; an empty string gives an empty array.
        /// </summary>
        public static string[] ESplit(this string str)
        {
            return str.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
        public static string EJoin(this string[] stringArray, string sep)
        {
            return string.Join(sep, stringArray);
        }
        /// <summary>
        /// Runs the action over every item right away and then returns the same sequence object, so
        /// enumerating a lazy sequence again repeats its underlying work.
        /// </summary>
        public static IEnumerable<T> EEnumerate<T>(this IEnumerable<T> details, Action<T> action)
        {
            foreach (var item in details)
            {
                action(item);
            }

            return details;
        }
        public static void EAddToCollection<T>(this IEnumerable<T> details, ICollection<T> targetCollection)
        {

            foreach (var item in details)
            {
                targetCollection.Add(item);
            }
        }
        public static decimal? EToDecimal<T>(this Money<T>? money)
        {
            if (money.HasValue)
            {
                return money.Value.Value;
            }
            else return null;
        }

        /// <summary>
        /// Skips null items and stays null until the first non-null value, so an empty or all-null
        /// input returns null, not 0; e.g. {1, null, 2.5} gives 3.5.
        /// </summary>
        public static decimal? ESum(this IEnumerable<decimal?> values)
        {
            decimal? sum = null;
            foreach (var value in values)
            {
                if (value != null)
                {
                    sum = (sum ?? 0) + value.Value;
                }
            }
            return sum;
        }
        public static Money<T>? EToMoney<T>(this decimal? dec)
        {
            if (dec.HasValue)
                return (Money<T>)dec.Value;
            return null;
        }

        public static short? EToInt16<T>(this NamedValue<T>? namedValue)
        {
            if (namedValue.HasValue)
                return namedValue.Value.Value;
            return null;
        }

        /// <summary>
        /// Declared without this, so it is called as a plain static method, not as an extension.
        /// </summary>
        public static NamedValue<T>? EToNamedValue<T>(short? value)
        {
            if (value.HasValue)
                return new NamedValue<T>(value.Value);
            return null;
        }
        /// <summary>
        /// A stored null counts as missing: a value is made with create, or with T's parameterless
        /// constructor when create is null, and written back so later calls get the same object.
        /// The final cast throws if the stored value is another type.
        /// </summary>
        public static T EGet<T>(this StateBag viewState, string name, Func<T> create = null)
        {
            var result = viewState[name];
            if (result == null)
            {
                result = create != null ? create() : Activator.CreateInstance<T>();
                viewState[name] = result;
            }
            return (T)result;
        }
        public static string EFormat(this string value, params object[] args)
        {
            return string.Format(value, args);
        }

        public static HashSet<T> EToHashSet<T>(this IEnumerable<T> enumerable)
        {
            HashSet<T> result = new HashSet<T>();
            foreach (var item in enumerable)
            {
                result.Add(item);
            }
            return result;
        }
        /// <summary>
        /// Throws with the given message when nothing is chosen; long.Parse throws FormatException
        /// if the value is not an integer string.
        /// </summary>
        public static long EInt64Value(this ChoiceBox box, string errInfo)
        {
            if (box.IsEmpty)
            {
                throw new Exception(errInfo);
            }
            return long.Parse(box.Value);
        }
        public static long? EInt64Value(this ChoiceBox box)
        {
            if (box.IsEmpty)
            {
                return null;
            }
            return long.Parse(box.Value);
        }
        /// <summary>
        /// Validity is checked first because the value is read as a nullable DateTime and then
        /// unwrapped.
        /// </summary>
        public static DateTime EValue(this DateInput input, string errInfo)
        {
            if (!input.IsValid)
            {
                throw new Exception(errInfo);
            }
            return input.Value.Value;
        }
        /// <summary>
        /// The factory runs only on a miss, and its result is cached even when it is null or
        /// default.
        /// </summary>
        public static T2 EGetOrSet<T1, T2>(this IDictionary<T1, T2> dic, T1 key, Func<T1, T2> func)
        {
            T2 value;
            if (dic.TryGetValue(key, out value))
            {
                return value;
            }
            else
            {
                value = func(key);
                dic.Add(key, value);
                return value;
            }
        }
        #region 数据库查询相关

        [Serializable]
        class CastTypeExpression<T> : IDQExpression
        {
            private readonly IDQExpression mExpression;
            public CastTypeExpression(IDQExpression expression)
            {
                mExpression = expression;
            }

            public ISqlDom Build(JoinManager joinMan)
            {
                return mExpression.Build(joinMan);
            }

            public Type ExpressionType
            {
                get { return typeof(T); }
            }

            public void ResolveJoin(JoinManager joinMan)
            {
                mExpression.ResolveJoin(joinMan);
            }

            /// <summary>
            /// Clones the inner expression as well, so the copy does not share it with the
            /// original.
            /// </summary>
            public object Clone()
            {
                return new CastTypeExpression<T>(mExpression.Clone() as IDQExpression);
            }

            public void Accept(IDQueryDomVisitor visitor)
            {
                ((IDQueryDom)mExpression).Accept(visitor);
            }
        }
        public static IDQExpression ECastType<T>(this IDQExpression expression)
        {
            return new CastTypeExpression<T>(expression);
        }
        /// <summary>
        /// NullIfZero turns a zero divisor into NULL, so in SQL 10 / 0 yields NULL instead of a
        /// divide-by-zero error.
        /// </summary>
        public static IDQExpression ESafeDivide(this IDQExpression left, IDQExpression right)
        {
            return DQExpression.Divide(left, DQExpression.NullIfZero(right));
        }
        /// <summary>
        /// The default branch handles values outside the seven named days, e.g. (DayOfWeek)7 gives
        /// "7".
        /// </summary>
        public static string EChinaName(this DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    return "星期一";
                case DayOfWeek.Tuesday:
                    return "星期二";
                case DayOfWeek.Wednesday:
                    return "星期三";
                case DayOfWeek.Thursday:
                    return "星期四";
                case DayOfWeek.Friday:
                    return "星期五";
                case DayOfWeek.Saturday:
                    return "星期六";
                case DayOfWeek.Sunday:
                    return "星期日";
                default:
                    return dayOfWeek.ToString();
            }
        }
        public static int EGetRowCount(this IDmoSession session)
        {
            return (int)session.ExecuteSqlScalar("select @@ROWCOUNT");
        }
        /// <summary>
        /// 默认为内连接，通过主表的{类型名}_ID字段连接目标表的主键ID
        /// </summary>

        public static JoinAlias EJoin(this DQueryDom query, Type type, string foreignKey = "",
            JoinType joinType = JoinType.Inner, JoinAlias selfAlias = null, string aliasName = null)
        {
            // The foreign key defaults to the type name plus "_ID", e.g. type Customer gives
            // Customer_ID, and the join condition becomes joined.ID = source.Customer_ID.
            if (string.IsNullOrEmpty(foreignKey))
            {
                foreignKey = type.Name + "_ID";
            }
            JoinAlias joinAlias;
            if (string.IsNullOrEmpty(aliasName))
            {
                joinAlias = new JoinAlias(type);
            }
            else
            {
                joinAlias = new JoinAlias(aliasName, type);
            }

            // With no source alias given, the join starts from the query's root table.
            if (selfAlias == null)
            {
                selfAlias = query.From.RootSource.Alias;
            }

            query.From.AddJoin(joinType, new DQDmoSource(joinAlias), DQCondition.EQ(joinAlias, "ID", selfAlias, foreignKey));

            return joinAlias;
        }
        /// <summary>
        /// Generic form of the join above, with the joined type taken from T.
        /// </summary>
        public static JoinAlias EJoin<T>(this DQueryDom query, string foreignKey = "", JoinType joinType = JoinType.Inner, JoinAlias selfAlias = null, string aliasName = null)
        {
            return EJoin(query, typeof(T), foreignKey, joinType, selfAlias, aliasName);
        }
        public static string ENotEmptyText(this string text, string message)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new Exception(message);
            }
            return text;
        }

        /// <summary>
        /// TryParse accepts only text in plain integer form; null, empty or out-of-range input
        /// throws with the given message.
        /// </summary>
        public static int EIntValue(this string text, string message)
        {
            int i;
            if (int.TryParse(text, out i))
            {
                return i;
            }
            else
            {
                throw new Exception(message);
            }
        }
        public static long EInt64Value(this string text, string message)
        {
            long i;
            if (long.TryParse(text, out i))
            {
                return i;
            }
            else
            {
                throw new Exception(message);
            }
        }

        public static IDQExpression EAnd(this IEnumerable<IDQExpression> conditions)
        {
            return DQCondition.And(conditions);
        }
        public static IDQExpression EOr(this IEnumerable<IDQExpression> conditions)
        {
            return DQCondition.Or(conditions);
        }
        public static void EAddToConditions(this IDQExpression conditon, IList<IDQExpression> existedConditons)
        {
            existedConditons.Add(conditon);
        }

        public static void EAdd<T1, T2>(this IList<Tuple<T1, T2>> list, T1 item1, T2 item2)
        {
            list.Add(new Tuple<T1, T2>(item1, item2));
        }

        /// <summary>
        /// Unlike the query-based EJoin, this one always uses an inner join and starts from the
        /// given alias, which allows chained joins such as order to customer to region. The key
        /// again defaults to the joined type's name plus "_ID".
        /// </summary>
        public static JoinAlias EJoin<T>(this JoinAlias sourceAlias, DQueryDom query, string foreignKey = null, string aliasName = null)
        {
            JoinAlias joinAlias;
            if (string.IsNullOrEmpty(aliasName))
            {
                joinAlias = new JoinAlias(typeof(T));
            }
            else
            {
                joinAlias = new JoinAlias(aliasName, typeof(T));
            }
            if (string.IsNullOrEmpty(foreignKey))
            {
                foreignKey = typeof(T).Name + "_ID";
            }

            query.From.AddJoin(JoinType.Inner, new DQDmoSource(joinAlias)
                , DQCondition.EQ(joinAlias, "ID", sourceAlias, foreignKey));

            return joinAlias;
        }

        /// <summary>
        /// The loaded object is returned after its session is disposed.
        /// </summary>
        public static object ELoad(this IDmoIdentity identity)
        {
            using (var session = Dmo.NewSession())
            {
                return session.Load(identity);
            }
        }
        #endregion
        /// <summary>
        /// An empty value counts as missing, just like an absent name, and gives false with
        /// default(T); exceptions thrown by convert reach the caller.
        /// </summary>
        public static bool ETryGet<T>(this NameValueCollection collection, string name, out T tValue, Func<string, T> convert)
        {
            string value = collection[name];
            if (string.IsNullOrEmpty(value))
            {
                tValue = default(T);
                return false;
            }
            tValue = convert(value);
            return true;
        }
        /// <summary>
        /// Null gives null; an ID that does not resolve to a registered type falls back to the
        /// number as text, e.g. 42 gives "42".
        /// </summary>
        public static string ELogicName(this short? dmotypeid)
        {
            Type type;
            if (dmotypeid == null)
                return null;
            if (DmoTypeIDAttribute.TryResolveID(dmotypeid.Value, out type))
            {
                return DFInfo.Get(type).LogicName;
            }
            return dmotypeid.ToString();
        }
        /// <summary>
        /// Null gives an empty string; otherwise the date is formatted with the given pattern, by
        /// default year-month-day.
        /// </summary>
        public static string EFormat(this DateTime? date, string format = "yyyy-MM-dd")
        {
            if (!date.HasValue)
                return "";
            return date.Value.ToString(format);
        }
    }
}
